/*
 * Two validation hooks check an applicant record before it is inserted or updated. Each reads its
 * inputs from the shared parameters dictionary, using a default for every key that is absent. Each
 * looks up related rows through the ZentaRaEntities context passed under "ent", and does nothing
 * at all when that context is missing. A check that fails stores an error SolreraResult under
 * parameters["response"]. A check that passes writes nothing, so callers must treat an absent
 * "response" key as success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.Objects;


using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// Enforces one rule when mdType is "appmd0002" in Insert or Update mode: an applicant with
        /// status "05" must have at least one hr_md_app_md0027 row of each activity type "30",
        /// "31", "50" and "60".
        /// </summary>
        public virtual void CheckValActivity(ref Dictionary<string, object> parameters)
        {
            // A key that is present but holds a value of another type makes the cast throw
            // InvalidCastException rather than falling back to the default.
            string mdType = ((parameters.ContainsKey("mdType")) ? (string)parameters["mdType"] : "");
            string now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string landscape = ((parameters.ContainsKey("landscape")) ? (string)parameters["landscape"] : "");
            string emp_id = ((parameters.ContainsKey("emp_id")) ? (string)parameters["emp_id"] : "");
            string sdate = ((parameters.ContainsKey("s_date")) ? parameters["s_date"].ToString() : "");
            sdate = (string.IsNullOrEmpty(sdate)) ? "" : sdate;
            bool forceAction = ((parameters.ContainsKey("forceAction")) ? (bool)parameters["forceAction"] : false);
            SystUtility.InfotypeMode itypeMode = ((parameters.ContainsKey("itypeMode")) ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.Insert);
            ZentaRaEntities ent = ((parameters.ContainsKey("ent")) ? (ZentaRaEntities)parameters["ent"] : null);
            Dictionary<string, object> edata = ((parameters.ContainsKey("dataEntity")) ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>());
            // The result starts as a success but is only handed back through the dictionary on
            // failure.
            SolreraResult result = new SolreraResult();
            MessageResult inside_message = new MessageResult();
            inside_message.code = "";
            inside_message.text = "";
            inside_message.type = "S";
            result.message = inside_message;
            result.success = true;
 
            if (ent != null)
            {
                if (mdType.CompareTo("appmd0002") == 0 && (itypeMode == SystUtility.InfotypeMode.Insert || itypeMode == SystUtility.InfotypeMode.Update))
                {
                   
                    // The indexer throws KeyNotFoundException if dataEntity lacks this key,
                    // including when dataEntity was absent and defaulted to an empty dictionary. A
                    // null value throws on ToString.
                    string app_stat = edata["applicant_status"].ToString();
                    string a_s_date = edata["start_date"].ToString();
                    string a_e_date = edata["end_date"].ToString();
                    // Each Count runs its own query filtered on the same landscape and emp_id from
                    // the parameters, so four round trips are made. The Select does not change the
                    // count.
                    int wawancara_user = ent.hr_md_app_md0027.Where(x => x.landscape == landscape && x.emp_id==emp_id && x.activity_type == "30").Select(x => x.emp_id).Count();
                    Log.Info("wawancara_user=" + wawancara_user);
                    int wawancara_hr = ent.hr_md_app_md0027.Where(x => x.landscape == landscape && x.emp_id == emp_id && x.activity_type == "31").Select(x => x.emp_id).Count();
                    Log.Info("wawancara_hr=" + wawancara_hr);
                    int persetujuan = ent.hr_md_app_md0027.Where(x => x.landscape == landscape && x.emp_id == emp_id && x.activity_type == "50").Select(x => x.emp_id).Count();
                    Log.Info("persetujuan=" + persetujuan);
                    int offering = ent.hr_md_app_md0027.Where(x => x.landscape == landscape && x.emp_id == emp_id && x.activity_type == "60").Select(x => x.emp_id).Count();
                    Log.Info("offering=" + offering);
                    // Only status "05" is checked; every other status passes without error.
                    if (app_stat == "05")
                    {

                        // All four counts must be at least one. For example, counts of 1, 1, 0 and
                        // 2 for types 30, 31, 50 and 60 fail because type "50" has no row.
                        if (offering >= 1 && persetujuan >= 1 && wawancara_hr >= 1 && wawancara_user >= 1)
                        {
                            Log.Info("okay");
                        }
                        else
                        {
                            inside_message.type = "E";
                            inside_message.text = String.Format("Tahapan Seleksi dan Proses Persetujuan applicant belum lengkap, mohon agar dapat dilengkapi terlebih dahulu");
                            result.success = false;
                            result.message = inside_message;
                            // Overwrites any earlier response stored under this key.
                            parameters["response"] = result;
                        }

                    }
                    else
                    {

                    }
                }
                else{
                }


            }
            else
            {
            }
        }

        /// <summary>
        /// Enforces one rule when mdType is "appmd0027" in Insert or Update mode: setting activity
        /// type "50" with applicant status "02" or "03" is only allowed for a user whose current
        /// regional is "0888".
        /// </summary>
        public virtual void CheckValActivityPP(ref Dictionary<string, object> parameters)
        {
            string userchange = ((parameters.ContainsKey("userchange")) ? (string)parameters["userchange"] : "");
            Log.Info("userchange=" + userchange);
            string mdType = ((parameters.ContainsKey("mdType")) ? (string)parameters["mdType"] : "");
            string now8 = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string landscape = ((parameters.ContainsKey("landscape")) ? (string)parameters["landscape"] : "");
            string emp_id = ((parameters.ContainsKey("emp_id")) ? (string)parameters["emp_id"] : "");
            string sdate = ((parameters.ContainsKey("s_date")) ? parameters["s_date"].ToString() : "");
            sdate = (string.IsNullOrEmpty(sdate)) ? "" : sdate;
            bool forceAction = ((parameters.ContainsKey("forceAction")) ? (bool)parameters["forceAction"] : false);
            SystUtility.InfotypeMode itypeMode = ((parameters.ContainsKey("itypeMode")) ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.Insert);
            ZentaRaEntities ent = ((parameters.ContainsKey("ent")) ? (ZentaRaEntities)parameters["ent"] : null);
            Dictionary<string, object> edata = ((parameters.ContainsKey("dataEntity")) ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>());
            SolreraResult result = new SolreraResult();
            MessageResult inside_message = new MessageResult();
            inside_message.code = "";
            inside_message.text = "";
            inside_message.type = "S";
            result.message = inside_message;
            result.success = true;

            if (ent != null)
            {
                if (mdType.CompareTo("appmd0027") == 0 && (itypeMode == SystUtility.InfotypeMode.Insert || itypeMode == SystUtility.InfotypeMode.Update))
                {
                    // These keys must exist in dataEntity with non-null values, or the line
                    // throws.
                    string activity_type = edata["activity_type"].ToString();
                    Log.Info("activity_type=" + activity_type);
                    string app_stat = edata["applicant_status"].ToString();
                    Log.Info("applicant_status=" + app_stat);
                    string a_s_date = edata["start_date"].ToString();
                    string a_e_date = edata["end_date"].ToString();
                    // Resolves the changing user to an employee id under landscape "100", not the
                    // landscape parameter. An unknown user gives "".
                    string employee_id = (ent.base_sys_user.Where(x => x.landscape == "100" && x.user_id == userchange).Select(x => x.emp_id).FirstOrDefault() ?? "").ToString();
                    Log.Info("employee_id=" + employee_id);
                    // Picks the regional from an hr_md_emp_md0002 row whose start_date to end_date
                    // range contains today, compared as date strings. If the employee id is "" or
                    // no row covers today, regional becomes "" and the check below fails.
                    string regional = (ent.hr_md_emp_md0002.Where(x => x.landscape == "100" && x.emp_id == employee_id  && (x.start_date.CompareTo(now8) <= 0) && (x.end_date.CompareTo(now8) >= 0)).Select(x => x.regional).FirstOrDefault() ?? "").ToString();
                    Log.Info("regional=" + regional);

                    // Other activity types, or other statuses with type "50", skip the regional
                    // check.
                    if (activity_type == "50" && ( app_stat == "02" || app_stat =="03"))
                    {
                        // For example, activity "50", status "03" and regional "0101" produce the
                        // error. Regional "0888" only logs.
                        if (regional == "0888")
                        {
                            Log.Info("okay");
                        }
                        else
                        {
                            inside_message.type = "E";
                            inside_message.text = String.Format(" hanya user yang berada di Regional KPNO (0888) yang bisa Merubah Passed dan Reject");
                            result.success = false;
                            result.message = inside_message;
                            // The dictionary is changed in place, so the caller sees this entry
                            // even though the ref parameter itself is never reassigned.
                            parameters["response"] = result;
                        }

                    }
                    else
                    {

                    }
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
