/*
 * Checks absence records (the md0018 data type) before they are saved. It reads every input from a
 * shared parameter dictionary and reports back through that same dictionary. An insert is rejected
 * when its date range overlaps a stored absence of the same employee, or when the range touches
 * today or an earlier day while forcing is off. An update is rejected when its start or end date
 * differs from the reference dates. Each rejection stores a failed result under "response" and
 * returns, with its text taken from a customer parameter for the landscape.
 */
using log4net;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SysData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// The dictionary gains a "response" entry only when a check fails. Nothing is written when
        /// ent is null, when mdType is not empmd0018, or when every check passes, so a missing key
        /// means no check failed.
        /// </summary>
        public virtual void CheckAbsenceDateandType(ref Dictionary<string, object> parameters)
        {
            #region get data from parameter
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            // Today is turned into the same string form as the stored dates, because every date
            // test below compares strings with CompareTo rather than comparing dates.
            string today = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string start_date = parameters.ContainsKey("s_date") ? (parameters["s_date"].ToString()) : "";
            start_date = String.IsNullOrEmpty(start_date) ? "" : start_date;
            string end_date = parameters.ContainsKey("e_date") ? (parameters["e_date"].ToString()) : "";
            end_date = String.IsNullOrEmpty(end_date) ? "" : end_date;
            string absence_type = parameters.ContainsKey("absence_type") ? (string)parameters["absence_type"] : "";
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            // A missing mode counts as INSERT, so the overlap and past-date checks run by default.
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.INSERT;
            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();
            #endregion
            // This success result is built up front, but it reaches the caller only through the
            // failure paths.
            SolreraResult result = new SolreraResult();
            MessageResult status = new MessageResult();
            status.code = "";
            status.text = "";
            status.type = "S";
            result.message = status;
            result.success = true;


            var parameterForceActionVal = false;
            // forceAction counts only when param_force_action is exactly "Y", and a missing key
            // counts as "Y". For example, forceAction true with param_force_action "N" leaves
            // parameterForceActionVal false, so past dates are still rejected.
            string param_force_action = parameters.ContainsKey("param_force_action") ? (string)parameters["param_force_action"] : "Y";
            if (param_force_action.CompareTo("Y") == 0)
            {
                parameterForceActionVal = forceAction;
            }

            #region subtype md
            // Without an entity context no check runs and no response is written.
            if (ent != null)
            {

                //md0018
                if (mdType.CompareTo("empmd0018") == 0 && itypeMode == SystUtility.InfotypeMode.INSERT)
                {
                    #region subtype md0018 / insert

                    // val1 for HR_TM_VALIDATE_ABSENCE in this landscape becomes the error text for
                    // every insert rejection.
                    var absMsg = (from x in ent.base_cust_parameter
                                  where x.landscape == landscape
                                     && x.param == "HR_TM_VALIDATE_ABSENCE"
                                  select x.val1
                                  ).FirstOrDefault();
                
                    // The record's own values replace the s_date/e_date/emp_id/absence_type read
                    // from the parameters. A missing key here throws KeyNotFoundException.
                    emp_id = dataEntity["emp_id"].ToString();
                    start_date = dataEntity["start_date"].ToString();
                    end_date = dataEntity["end_date"].ToString();


                    absence_type = dataEntity["absence_type"].ToString();

                    #region oneday
                    var isOneDay = start_date.CompareTo(end_date) == 0;

                    #endregion


                    #region INSERT
                    // Two ranges overlap if either end of one lies inside the other, with bounds
                    // inclusive. For example, stored D1–D5 against new D3–D8 matches through the
                    // second test, because D5 falls within D3..D8. A stored D2–D9 around a new
                    // D3–D8 matches through the third test.
                    var md18 = (from x in ent.hr_md_emp_md0018
                                where x.emp_id == emp_id  //employee
                                    &&
                                    ((x.start_date.CompareTo(start_date) >= 0 && x.start_date.CompareTo(end_date) <= 0)
                                    ||
                                    (x.end_date.CompareTo(start_date) >= 0 && x.end_date.CompareTo(end_date) <= 0)
                                    ||
                                    (start_date.CompareTo(x.start_date) >= 0 && start_date.CompareTo(x.end_date) <= 0)
                                    ||
                                    (end_date.CompareTo(x.start_date) >= 0 && end_date.CompareTo(x.end_date) <= 0)
                                    )
                                select x.emp_id
                                ).FirstOrDefault();
                    Log.Info("md18=" + md18);
                    // A non-empty emp_id means at least one overlapping absence exists. This is
                    // checked before the date-versus-today checks.
                    if (!string.IsNullOrEmpty(md18))
                    {
                        result.message.type = "E";
                        result.message.text = string.Format(absMsg);
                        result.success = false;
                        parameters["response"] = result;
                        return;
                    }
                    else
                    {
                        // For a single day, start equals end, so one comparison decides. An
                        // absence dated today or earlier is refused unless forcing applies.
                        if (isOneDay)
                        {
                            if ((end_date.CompareTo(today) <= 0) && !parameterForceActionVal)
                            {
                                result.message.type = "E";
                                result.message.text = string.Format(absMsg);
                                result.success = false;
                                parameters["response"] = result;
                                return;
                            }
                        }
                        else
                        {
                            // With today T, a range T+1..T+3 passes, while T..T+2 fails because
                            // its start is not after today.
                            if ((end_date.CompareTo(today) <= 0 || start_date.CompareTo(today) <= 0) && !parameterForceActionVal)
                            {
                                result.message.type = "E";
                                result.message.text = string.Format(absMsg);
                                result.success = false;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }

                    #endregion

                    #endregion

                }
                else if (mdType.CompareTo("empmd0018") == 0 && itypeMode == SystUtility.InfotypeMode.UPDATE)
                {
                    #region subtype md0018 / update
                    // Updates use the HR_TM_EDIT_ABSENCE text instead of the insert message.
                    var absMsg = (from x in ent.base_cust_parameter
                                  where x.landscape == landscape
                                     && x.param == "HR_TM_EDIT_ABSENCE"
                                  select x.val1
                                  ).FirstOrDefault();


                    string start_date1 = dataEntity["start_date"].ToString(),
                           end_date1 = dataEntity["end_date"].ToString(),
                           start_date_ref = dataEntity["start_date_ref"].ToString(),
                           end_date_ref = dataEntity["end_date_ref"].ToString();

                    Log.Info("start_date_ref=" + start_date_ref);
                    Log.Info("end_date_ref=" + end_date_ref);
                    // Any difference between the submitted dates and the *_ref dates rejects the
                    // update, so date changes cannot go through this path. Other fields are not
                    // compared.
                    if (start_date1 != start_date_ref || end_date1 != end_date_ref)
                    {
                        result.message.type = "E";
                        result.message.text = string.Format(absMsg);
                        result.success = false;
                        parameters["response"] = result;
                        return;
                    }
                    #endregion
                }
            }
            #endregion


        }
    }
}
