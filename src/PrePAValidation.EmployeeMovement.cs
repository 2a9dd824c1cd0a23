/*
 * Validates a new or changed employee assignment (mdType "empmd0002") before it is saved, reading
 * its inputs from a shared parameter dictionary and reporting any rejection back through it.
 * CheckEmployeeMovement runs a fixed chain of lookups through the supplied ZentaRaEntities
 * context: the office must resolve to a tax office; flagged movement types and tax office changes
 * may not start before the payroll period; a tax office change must start on day 01; hiring,
 * terminate and appointment movements may exist once per employee; and a termination overlapping a
 * data type "02" record raises a confirmable warning. The first failing check writes a
 * SolreraResult to parameters["response"] and returns, so check order decides which message the
 * caller sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.Core.Utility;
using System.Data.Objects;


namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// Dates are eight-digit strings shaped YYYYMMDD (the Substring(6, 2) day check and the
        /// "99991231" open end rely on this), so plain string comparison orders them by calendar.
        /// Only the dictionary's contents are changed; the ref is never reassigned.
        /// </summary>
        public virtual void CheckEmployeeMovement(ref Dictionary<string, object> parameters)
        {
            string current_date = Converter.DatetimeToDateStrDB8(DateTime.Today);
            // A missing key falls back to a default, but a present value is cast directly, so a
            // value of another type throws instead of defaulting.
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            string emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
            string s_date =parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;
            // Lets a caller resubmit after the retention warning at the end; it suppresses that
            // warning only, never an error.
            Boolean forceAction = parameters.ContainsKey("forceAction") ? (Boolean)parameters["forceAction"] : false;
            // The three duplicate-movement checks and the retention warning run only in CREATE
            // mode, which is also the default when the key is absent.
            SystUtility.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.CREATE;
            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            Dictionary<string, object> header_data = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>() ;
            // The result starts as success with type "S" and is changed only on failure; when
            // every check passes it is never stored, so parameters["response"] is left as the
            // caller set it.
            SolreraResult result = new SolreraResult();
            MessageResult message = new MessageResult();
            message.code = "";
            message.text = "";
            message.type = "S";
            result.message = message;
            result.success = true;
            // Without an entity context, or for any mdType other than "empmd0002", the method
            // returns without checking or writing anything.
            if (ent != null)
            {
                if (mdType.CompareTo("empmd0002") == 0)
                {
                    // header_data must contain all seven keys with non-null values, since the
                    // indexer throws on a missing key and ToString on null throws.
                    string movement_type = header_data["movement_type"].ToString();
                    string reason = header_data["reason"].ToString();
                    string payroll_group = header_data["payroll_group"].ToString();
                    string employee_status = header_data["employee_status"].ToString();
                    string employee_office = header_data["employee_office"].ToString();
                    string start_date = header_data["start_date"].ToString();
                    string end_date = header_data["end_date"].ToString();
                    // Starting empty makes the office lookup below always run; the tax office
                    // comes from the base_cust_ref_emp_office row whose emp_subarea equals
                    // employee_office.
                    string tax_office = "";
                    if (string.IsNullOrEmpty(tax_office))
                    {
                        base_cust_ref_emp_office base_cust_ref_emp_office = ent.base_cust_ref_emp_office.Where(x => x.emp_subarea == employee_office).FirstOrDefault();
                        if (base_cust_ref_emp_office != null)
                        {
                            tax_office = base_cust_ref_emp_office.tax_office;
                        }
                    }
                    // Rejects both a missing office row and an office row with an empty
                    // tax_office; after this point tax_office is known to be non-empty.
                    if (string.IsNullOrEmpty(tax_office))
                    {
                        message.type = "E";
                        message.text = "Tax Office not define in field Tax Office in data assignment or in Employee Office Data";
                        result.success = false;
                        result.message = message;
                        parameters["response"] = result;
                        return;
                    }

                    // The payroll group row supplies periode (YYYYMM), from which the cutoff date
                    // used by two later checks is built.
                    hr_tr_payroll_group_maintenance hr_tr_payroll_group_maintenance = ent.hr_tr_payroll_group_maintenance.Where(x => x.payroll_group == payroll_group).FirstOrDefault();
                    base_cust_ref_emp_status base_cust_ref_emp_status = ent.base_cust_ref_emp_status.Where(x => x.emp_status == employee_status).FirstOrDefault();
                    base_cust_ref_mov_type base_cust_ref_mov_type = ent.base_cust_ref_mov_type.Where(x => x.code == movement_type).FirstOrDefault();
                    if (base_cust_ref_mov_type != null)
                    {
                        // For a movement type flagged "1": periode "YYYYMM" gives cutoff
                        // "YYYYMM01", and any start_date before that first day of the payroll
                        // month is rejected.
                        if (base_cust_ref_mov_type.is_mutasi == "1")
                        {
                            string payroll_period = hr_tr_payroll_group_maintenance.periode;
                            string latest_mutation_date = string.Format("{0}{1}", payroll_period, "01");
                            
                            
                            if (start_date.CompareTo(latest_mutation_date) < 0)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment data dengan movement type: {0}, merupakan tipe flag mutasi, tidak boleh back date dari bulan period payroll.", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }

                    // The previous assignment is an open-ended row (end_date "99991231") for this
                    // employee that starts strictly before the new start_date; if several match,
                    // FirstOrDefault picks one without a defined order.
                    hr_md_emp_md0002 employeeAssignmentBefore = ent.hr_md_emp_md0002.Where(x => x.emp_id == emp_id && x.start_date.CompareTo(start_date) < 0 && x.end_date == "99991231").FirstOrDefault();
                    string tax_office_before = "";
                    Log.Info("tax_office_before=" + tax_office_before);
                    // If the previous office has no row, tax_office_before stays empty, which
                    // always differs from the non-empty tax_office, so the change checks below
                    // then apply.
                    if (string.IsNullOrEmpty(tax_office_before) && employeeAssignmentBefore != null)
                    {
                        base_cust_ref_emp_office base_cust_ref_emp_office = ent.base_cust_ref_emp_office.Where(x => x.emp_subarea == employeeAssignmentBefore.employee_office).FirstOrDefault();
                        if (base_cust_ref_emp_office != null)
                        {
                            tax_office_before = base_cust_ref_emp_office.tax_office;
                        }
                    }
                    if (employeeAssignmentBefore != null)
                    {
                        // A tax office change is held to both rules: no start before the payroll
                        // month, and a start on day 01.
                        if (tax_office_before.CompareTo(tax_office) != 0)
                        {
                            string payroll_period = hr_tr_payroll_group_maintenance.periode;
                            string latest_mutation_date = string.Format("{0}{1}", payroll_period, "01");
                            Log.Info("payroll_period=" + payroll_period);
                            Log.Info("latest_mutation_date=" + latest_mutation_date);
                            if (start_date.CompareTo(latest_mutation_date) < 0)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment jika (pindah KPP (Kantor Pajak) / tax office berbeda dari sebelumnya), tidak boleh back date dari bulan period payroll.", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                            // Characters 6–7 are the day, so "YYYYMM15" yields "15" and is
                            // rejected while "YYYYMM01" passes.
                            if (start_date.Substring(6, 2).CompareTo("01") !=0)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment jika (pindah KPP (Kantor Pajak) / tax office berbeda dari sebelumnya), harus diubah dengan start date diawal bulan (Tanggal 1).");
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }

                    // Movement codes are read per landscape from base_cust_parameter.val1; if the
                    // parameter is missing the code is null, never equals movement_type, and the
                    // check is skipped.
                    var codehiring = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_MOV_TYPE_HIRING").Select(x => x.val1).FirstOrDefault();
                    if (itypeMode == SystUtility.InfotypeMode.CREATE)
                    {
                        if (codehiring == movement_type)
                        {
                            // Any existing assignment with the hiring code blocks creation,
                            // whatever its dates.
                            hr_md_emp_md0002 employeeasignment = ent.hr_md_emp_md0002.Where(x => x.emp_id == emp_id && x.movement_type == codehiring).FirstOrDefault();
                            if (employeeasignment != null)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment with movement type Hiring is Already Exist for this employee.", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }
                    

                    // Same rule as hiring: a second terminate assignment for the employee is
                    // rejected in CREATE mode.
                    var codeterminate = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_MOV_TYPE_TERMINATE").Select(x => x.val1).FirstOrDefault();
                    if (itypeMode == SystUtility.InfotypeMode.CREATE)
                    {
                        if (codeterminate == movement_type)
                        {
                            hr_md_emp_md0002 employeeasignment = ent.hr_md_emp_md0002.Where(x => x.emp_id == emp_id && x.movement_type == codeterminate).FirstOrDefault();
                            if (employeeasignment != null)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment with movement type Terminate is Already Exist for this employee.", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }
                    

                    // Same rule again for the appointment movement code.
                    var codeappointment = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_MOV_TYPE_APPOINTMENT").Select(x => x.val1).FirstOrDefault();
                    if (itypeMode == SystUtility.InfotypeMode.CREATE)
                    {
                        if (codeappointment == movement_type)
                        {
                            hr_md_emp_md0002 employeeasignment = ent.hr_md_emp_md0002.Where(x => x.emp_id == emp_id && x.movement_type == codeappointment).FirstOrDefault();
                            if (employeeasignment != null)
                            {
                                message.type = "E";
                                message.text = string.Format("Employee Assignment with movement type Appointment is Already Exist for this employee.", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                        }
                    }


                    // Reads the terminate code again; because the duplicate check above has
                    // already returned for an existing terminate, only an employee's first
                    // termination reaches the retention check.
                    var codeterminateval = ent.base_cust_parameter.Where(x => x.landscape == landscape && x.param == "HR_MOV_TYPE_TERMINATE").Select(x => x.val1).FirstOrDefault();
                    Log.Info("codeterminateval=" + codeterminateval);
                    Log.Info("movement_type=" + movement_type);
                    if (itypeMode == SystUtility.InfotypeMode.CREATE)
                    {
                        if (codeterminateval == movement_type)
                        {
                            // Counts data type "02" records in hr_md_emp_md0010 whose period
                            // overlaps the new start_date–end_date span; a record counts unless
                            // the span lies wholly before its start or wholly after its end. For a
                            // record YYYY0101–YYYY1231 and a new span YYYY0601–99991231, neither
                            // side holds, so it counts.
                            var employeeterminatevalmd10 = ent.hr_md_emp_md0010.Where(x => x.emp_id == emp_id && x.data_type == "02"
                                && !((start_date.CompareTo(x.start_date) < 0 && end_date.CompareTo(x.start_date) < 0)
                                || (start_date.CompareTo(x.end_date) > 0 && end_date.CompareTo(x.end_date) > 0))).Select(x => x.emp_id).Count();
                            Log.Info("employeeterminatevalmd10=" + employeeterminatevalmd10);
                            if (employeeterminatevalmd10 > 0 && !forceAction)
                            {
                                // A warning rather than an error: type "W" with action "1" and
                                // success false, so a caller can confirm and resend with
                                // forceAction true to pass this check.
                                message.action = "1";
                                message.type = "W";
                                message.text = string.Format("Karyawan bersangkutan masih dalam periode Retention, apakah anda akan tetap melanjutkan proses ini?", base_cust_ref_mov_type.description);
                                result.success = false;
                                result.message = message;
                                parameters["response"] = result;
                                return;
                            }
                            

                        }
                    }
  
                }

            }
        }

        
    }
}
