/*
 * Validates absence quota records before they are saved. It reads its inputs from the shared
 * parameter dictionary and looks up error text per landscape in the customer parameter table. When
 * a record of type "empmd0017" is added, it rejects it if the same employee already has a record
 * of the same absence type whose dates overlap. When such a record is edited, it rejects any
 * change to its start or end date. A rejection is reported only by storing an error result under
 * "response".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;

using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SysData;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {

        /// <summary>
        /// The dictionary is passed by reference so the result can be written back into it. When a
        /// check passes, when ent is missing, or when the mode or type does not match, no
        /// "response" key is written.
        /// </summary>
        public virtual void CheckAbsenceQuotaDateandType(ref Dictionary<string, object> parameters)
        {
            
            // Each missing key falls back to an empty string. A present key holding a value of
            // another type makes the cast throw.
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            string now = Converter.DatetimeToDateStrDB8(System.DateTime.Today);
            var landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            var employee_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            var start_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            start_date = string.IsNullOrEmpty(start_date)?"":start_date;
            var end_date = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            end_date = string.IsNullOrEmpty(end_date)?"":end_date;
            var absencetype = parameters.ContainsKey("absence_type") ? (string)parameters["absence_type"] : "";

            bool isSelected = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;

            // Missing mode defaults to Add, so callers that omit it get the overlap check.
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.Add;

            // Without an entity context nothing below runs and the method returns silently.
            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            var dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();



            // The result starts as a success with type "S" and is changed only when a rule fails.
            SolreraResult solreraResult = new SolreraResult();
            MessageResult messageResult = new MessageResult();
            messageResult.code = "";
            messageResult.text = "";
            messageResult.type = "S";
            solreraResult.message = messageResult;
            solreraResult.success = true;

            if (ent != null)
            {
                if (mdType.CompareTo("empmd0017") == 0 && itypeMode == SystUtility.InfotypeMode.Add)
                {

                    string msg = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_TM_VALIDATE_ABSENCE_QUOTA").Select(x => x.val1).FirstOrDefault();

                    // Values from dataEntity replace those read from the top-level parameters, and
                    // a missing key throws KeyNotFoundException.
                    employee_id = dataEntity["emp_id"].ToString();
                    start_date = dataEntity["start_date"].ToString();
                    end_date = dataEntity["end_date"].ToString();
                    absencetype = dataEntity["absencetype"].ToString();

                    // The four clauses together match any overlap of the two ranges, compared as
                    // strings. With an existing range 5–10, a new range 8–20 matches the second
                    // clause because 10 lies within 8–20. A new range 6–7 matches the third clause
                    // because 6 lies within 5–10.
                    string md17 = ent.hr_md_emp_md0017
                            .Where(
                                x => x.emp_id == employee_id
                                && x.absencetype == absencetype
                                && (((x.start_date.CompareTo(start_date) >= 0) && (x.start_date.CompareTo(end_date) <= 0))
                                || ((x.end_date.CompareTo(start_date) >= 0) && (x.end_date.CompareTo(end_date) <= 0))
                                || ((start_date.CompareTo(x.start_date) >= 0) && (start_date.CompareTo(x.end_date) <= 0))
                                || ((end_date.CompareTo(x.start_date) >= 0) && (end_date.CompareTo(x.end_date) <= 0))
                                     )
                             )
                             .Select(x => x.emp_id).FirstOrDefault();

                    Log.Info("md17=" + md17);

                    // Any matching row yields that row's emp_id, which is non-empty, and so
                    // rejects the add.
                    if (!string.IsNullOrEmpty(md17))
                    {
                        messageResult.type = "E";
                        messageResult.text = string.Format(msg);
                        solreraResult.success = false;
                        solreraResult.message = messageResult;
                        parameters["response"] = solreraResult;
                    }
                    else
                    {

                    }
                }
                else if (mdType.CompareTo("empmd0017") == 0 && itypeMode == SystUtility.InfotypeMode.Edit)
                {
                    string msg = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_TM_EDIT_ABSENCEQUOTA").Select(x => x.val1).FirstOrDefault();

                    // The current dates are compared with the reference values the caller supplies
                    // alongside them.
                    string start_date_db = dataEntity["start_date"].ToString();
                    string end_date_db = dataEntity["end_date"].ToString();
                    string start_date_ref = dataEntity["start_date_ref"].ToString();
                    string end_date_ref = dataEntity["end_date_ref"].ToString();
                    Log.Info("start_date_ref=" + start_date_ref);
                    Log.Info("end_date_ref=" + end_date_ref);
                    // A change to either date alone is enough. For example, the same start with a
                    // moved end still fails.
                    if (start_date_db != start_date_ref || end_date_db != end_date_ref)
                    {
                        messageResult.type = "E";
                        messageResult.text = string.Format(msg);
                        solreraResult.success = false;
                        solreraResult.message = messageResult;
                        parameters["response"] = solreraResult;
                    }
                    else
                    {

                    }
                }
                else 
                {

                }

            }



        }


    }
}
