/*
 * Checks an applicant record of master-data type "appmd0027" before it is inserted or updated,
 * reading every input from the shared parameters dictionary. When the record's activity type is
 * "60", the candidate must already have exactly one stored row with activity type "50" and
 * applicant status "02" in the same landscape. If not, a failed result is written to
 * parameters["response"]; a passing check writes nothing back.
 */
using log4net;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        public virtual void CheckValOffering(ref Dictionary<string, Object> parameters)
        {
            // Missing keys fall back to defaults, but a key that is present is cast directly, so a
            // value of another type throws InvalidCastException.
            string userchange = parameters.ContainsKey("userchange") ? (string)parameters["userchange"] : "";
            Log.Info("userchange=" + userchange);
            string mdId = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            string sysdate = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : default(SystUtility.InfotypeMode);
            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();
            // This result starts as a success of type "S", but it only reaches the caller through
            // the failure branch.
            SolreraResult result = new SolreraResult();
            MessageResult resultMessage = new MessageResult();
            resultMessage.code = "";
            resultMessage.text = "";
            resultMessage.type = "S";
            result.message = resultMessage;
            result.success = true;

            // Without an entity context the method skips every check and leaves parameters
            // untouched.
            if (ent != null)
            {
                // The mode is matched by its enum name, so any other mode, or any other mdType,
                // passes unchecked.
                if (mdId.CompareTo("appmd0027") == 0 && (itypeMode.ToString() == "Insert" || itypeMode.ToString() == "Update"))
                {
                    // These indexers throw KeyNotFoundException if dataEntity lacks the key, and
                    // ToString throws on a null value.
                    string v_activity_type = dataEntity["activity_type"].ToString();
                    Log.Info("activity_type=" + v_activity_type);
                    string v_app_status = dataEntity["applicant_status"].ToString();
                    Log.Info("applicant_status=" + v_app_status);
                    string v_start_date = dataEntity["start_date"].ToString();
                    string v_end_date = dataEntity["end_date"].ToString();
                    // The user is looked up in the fixed landscape "100", not the landscape
                    // parameter; no match yields "".
                    var v_employee_id = ent.base_sys_user.Where(x => x.landscape == "100" && x.user_id == userchange).Select(x => x.emp_id).FirstOrDefault() ?? "";
                    Log.Info("employee_id=" + v_employee_id);
                    // Select does not change the count. Two matching rows give 2, which fails the
                    // check below just as 0 does.
                    var persetujuan = ent.hr_md_app_md0027.Where(x => x.landscape == landscape && x.emp_id == emp_id && x.activity_type == "50" && x.applicant_status == "02").Select(x => x.emp_id).Count();
                    Log.Info("persetujuan=" + persetujuan);
                    if (v_activity_type == "60")
                    {
                        // Only a count of exactly 1 passes.
                        if (persetujuan == 1)
                        {
                            Log.Info("okay");
                        }
                        else
                        {
                            resultMessage.type = "E";
                            resultMessage.text = string.Format(" Activity Persetujuan Prinsip kandidat yang bersangkutan belum berstatus passed, mohon di cek kembali data tersebut ");

                            result.success = false;
                            result.message = resultMessage;
                            // Writing the result into the dictionary is how the caller learns of
                            // the failure.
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
        }
    }
}
