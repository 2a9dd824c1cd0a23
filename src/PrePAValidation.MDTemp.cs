/*
 * Validates a pending insert, update or delete of one of five temporary employee master-data types
 * before it is saved, reading its inputs from the shared parameters dictionary and querying the
 * ZentaRaEntities context passed in it. Inserts and updates are rejected when the start or end
 * date falls before the payroll group's retro limit month or before the employee's hiring date.
 * Deletes are rejected when the matching record is already approved. A failure is reported by
 * storing a SolreraResult with success false and type "E" under the "response" key; on success, or
 * when no context is supplied, this method does not write that key.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.Core.Utility;
using System;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// Every input is optional: a missing key falls back to an empty string, false, the enum
        /// default or null. The casts assume each present value already has the listed type, so a
        /// value of another type throws InvalidCastException. The ref dictionary also serves as the
        /// output channel.
        /// </summary>
        public virtual void CheckValMDTemp(ref Dictionary<string, object> parameters)
        {
            /** Request **/
             string userchange = parameters.ContainsKey("userchange") ? (string)parameters["userchange"] : "";
            Log.Info("userchange="+userchange);
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            // Today's date as a DB8 string; the current-payroll-group lookups below keep only rows
            // whose start_date and end_date strings enclose it.
            string now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            // s_date and e_date are the period being validated. They are compared as strings
            // against the retro limit and the hiring date, so both sides must use the same
            // sortable layout for the order to hold.
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            string e_date = parameters.ContainsKey("e_date") ? parameters["e_date"].ToString() : "";
            e_date = string.IsNullOrEmpty(e_date) ? "" : e_date;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            string payrollgroup = parameters.ContainsKey("payroll_group") ? (string)parameters["payroll_group"] : "";
            Log.Info("payroll_group=" + payrollgroup);
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : default(SystUtility.InfotypeMode);
            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            var dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"]
                                                                   : new Dictionary<string, object>();

            /** Response **/
            SolreraResult result = new SolreraResult();
            // Starts as a success result and is placed in parameters only when a check fails, at
            // which point type, text and success are overwritten.
            MessageResult msgResult = new MessageResult();
            msgResult.code = "";
            msgResult.text = "";
            msgResult.type = "S";
            result.message = msgResult;
            result.success = true;


            Log.Info("e_date="+e_date);
            Log.Info("CheckValMDTemp="+mdType);
            Log.Info("itypeMode="+itypeMode);
            // Without a context no check runs, and the method returns without writing a response.
            if (ent != null)
            {
                
           
                    // Only these five mdType values are validated; any other value passes through
                    // untouched.
                    if (mdType.CompareTo("empmd00T1")==0|| mdType.CompareTo("empmd00T2") == 0|| mdType.CompareTo("empmd00T3") == 0
                        || mdType.CompareTo("empmd00T4") == 0|| mdType.CompareTo("empmd00T5") == 0)
                    {



                        // The mode is compared by its enum name, so only members named Insert,
                        // Update and Delete select a branch.
                        if (itypeMode.ToString() == "Insert" || itypeMode.ToString() == "Update")
                        {
                            // dataEntity must hold start_date and end_date here, or the indexer
                            // throws KeyNotFoundException.
                            var start_date = dataEntity["start_date"].ToString();
                            var end_date = dataEntity["end_date"].ToString();
                            string paygroup = "";
                            // The first hiring_date found for the employee in md0015. It is null
                            // when there is no row, which skips the hiring-date check further
                            // down.
                            var hiringDate = ent.hr_md_emp_md0015
                                .Where(x => x.landscape == "100" && x.emp_id == emp_id)
                                .Select(x => x.hiring_date)
                                .FirstOrDefault();
                            Log.Info("hiringdate=" + hiringDate);
                            // For empmd00T2 the retro limit is checked twice: first for the
                            // payroll group named in the submitted data, then, through the shared
                            // check below, for the group the employee holds today.
                            if (mdType.CompareTo("empmd00T2")==0)
                            {
                                paygroup = dataEntity["payroll_group"].ToString();
                                Log.Info("paygroup1=" + paygroup);
                                var tempGroupRetroLimit = ent.hr_tr_payroll_group_maintenance
                                                .Where(x => x.landscape == "100" && x.payroll_group == paygroup)
                                                .Select(x => x.retro_limitation)
                                                .FirstOrDefault();
                                Log.Info("payControlltemp=" + tempGroupRetroLimit);
                                // Count() on a string counts its characters, so the check runs
                                // only when a non-empty limit is configured.
                                if (tempGroupRetroLimit != null &&  tempGroupRetroLimit.Count() > 0)
                                {
                                    // Only the first six characters of each date are compared,
                                    // which is the year and month when dates are yyyyMMdd. For
                                    // example, s_date 20240115 gives 202401, which sorts before a
                                    // limit of 202403, so the change is rejected and the method
                                    // returns. Both dates need at least six characters, or
                                    // Substring throws.
                                    if (s_date.Substring(0, 6).CompareTo(tempGroupRetroLimit) < 0 || e_date.Substring(0, 6).CompareTo(tempGroupRetroLimit) < 0)
                                    {
                                        Log.Info("retrocek= 0");
                                        msgResult.type = "E";
                                        msgResult.text = string.Format("You can not update Master Data Payroll Related backward from retro limit period (" + tempGroupRetroLimit + ").");
                                        result.success = false;
                                        result.message = msgResult;
                                        parameters["response"] = result;
                                        return;
                                    }
                                }

                                // Replaces paygroup with the employee's payroll group valid today
                                // from md0002, or with an empty string when no md0002 row covers
                                // today.
                                paygroup = (ent.hr_md_emp_md0002.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                                && x.start_date.CompareTo(now8) <= 0
                                                                && x.end_date.CompareTo(now8) >= 0)
                                                        .Select(x => x.payroll_group)
                                                        .FirstOrDefault() ?? "")
                                                        .ToString();
                                Log.Info("paygroup3=" + paygroup);
                            }
                            else
                            {
                                paygroup = (ent.hr_md_emp_md0002.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                                && x.start_date.CompareTo(now8) <= 0
                                                                && x.end_date.CompareTo(now8) >= 0)
                                            .Select(x => x.payroll_group)
                                            .FirstOrDefault() ?? "")
                                            .ToString();
                                Log.Info("paygroup2=" + paygroup);
                           }
                            // The retro limit of whichever group paygroup now holds, taken from
                            // the first matching maintenance row.
                            var retroLimit = ent.hr_tr_payroll_group_maintenance
                                .Where(x => x.landscape == "100" && x.payroll_group == paygroup)
                                .Select(x => x.retro_limitation)
                                .FirstOrDefault();
                            Log.Info("payControll=" + retroLimit);
                            if (retroLimit != null &&  retroLimit.Count() > 0)
                            {
                                // Same month-level rule as above. A rejection returns at once, so
                                // the hiring-date check is not reached.
                                if (s_date.Substring(0, 6).CompareTo(retroLimit) < 0 || e_date.Substring(0, 6).CompareTo(retroLimit) < 0)
                                {
                                    Log.Info("retrocek= 0");
                                    msgResult.type = "E";
                                    msgResult.text = string.Format("You can not update Master Data Payroll Related backward from retro limit period (" + retroLimit + ").");
                                    result.success = false;
                                    result.message = msgResult;
                                    parameters["response"] = result;
                                    return;
                                }
                            }
                            if (hiringDate != null)
                            {
                                
                                // Full-string comparison against the hiring date: a period that
                                // starts or ends before it is rejected. For example, e_date
                                // 20230101 against hiring date 20230301 fails.
                                if (s_date.CompareTo(hiringDate) < 0 || e_date.CompareTo(hiringDate) < 0)
                                {
                                    Log.Info("hiringcek = 0");
                                    msgResult.type = "E";
                                    msgResult.text = string.Format("You can not update Master Data Payroll Related backward from hiringdate (" + hiringDate + ").");
                                    result.success = false;
                                    result.message = msgResult;
                                    // No return follows, but nothing else runs after this branch,
                                    // so this error stays as the response.
                                    parameters["response"] = result;
                                }
                            }
                        }

                        else if (itypeMode.ToString() == "Delete")
                        {
                            // Stays empty only if mdType matched none of the branches below, and
                            // the outer test already limits mdType to these five.
                            string isApprove = "";
                            if (mdType.CompareTo("empmd00T1") == 0)
                            {
                                // Finds the row being deleted by employee and by exact start and
                                // end date strings. isApprove is read as text, and only the exact
                                // string "1" blocks the delete.
                                isApprove = ent.hr_md_emp_md00T1.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                        && x.start_date == s_date && x.end_date == e_date)
                                            .Select(x => x.isApprove)
                                            .FirstOrDefault()
                                            .ToString();
                                Log.Info("isApprove="+isApprove);
                            }

                            else if (mdType.CompareTo("empmd00T2") == 0)
                            {
                                isApprove = ent.hr_md_emp_md00T2.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                        && x.start_date == s_date && x.end_date == e_date)
                                            .Select(x => x.isApprove)
                                            .FirstOrDefault()
                                            .ToString();
                                Log.Info("isApprove=" + isApprove);
                            }

                            else if (mdType.CompareTo("empmd00T3") == 0)
                            {
                                isApprove = ent.hr_md_emp_md00T3.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                        && x.start_date == s_date && x.end_date == e_date)
                                            .Select(x => x.isApprove)
                                            .FirstOrDefault()
                                            .ToString();
                                Log.Info("isApprove=" + isApprove);
                            }

                            else if (mdType.CompareTo("empmd00T4") == 0)
                            {
                                isApprove = ent.hr_md_emp_md00T4.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                        && x.start_date == s_date && x.end_date == e_date)
                                            .Select(x => x.isApprove)
                                            .FirstOrDefault()
                                            .ToString();
                                Log.Info("isApprove=" + isApprove);
                            }

                            else if (mdType.CompareTo("empmd00T5") == 0)
                            {
                                isApprove = ent.hr_md_emp_md00T5.Where(x => x.landscape == "100" && x.emp_id == emp_id
                                                        && x.start_date == s_date && x.end_date == e_date)
                                            .Select(x => x.isApprove)
                                            .FirstOrDefault()
                                            .ToString();
                                Log.Info("isApprove=" + isApprove);
                            }
                            // Any other value, including an empty string, lets the delete go ahead
                            // with no response written.
                            if (isApprove == "1")
                            {
                                Log.Info("deletecek = 0");
                                msgResult.type = "E";
                                msgResult.text = string.Format("You can not delete this data because it has been approved");
                                result.success = false;
                                result.message = msgResult;
                                parameters["response"] = result;
                            }
                           
                    }
                }
            }
        }
    }
}
