/*
 * Records, after an employee master-data change, the earliest date from which payroll must be
 * recalculated, and flags the employee for correction. A single static method reads its inputs
 * from a shared parameter dictionary, moves retro_date on the payroll-control record when the
 * change falls in an unpaid period, and saves through the entity context passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;


namespace Norvedex.ZentaRa.Extended.HR.PA.Validation
{
    class PostPAValidation
    {
        public static void UpdateRetroAndCorrectionStatInEmpStat(ref Dictionary<string, object> parameters)
        {
            // Dates are compared as plain strings, so s_date, start_date, retro_date and
            // payment_up_to must share one sortable format whose first six characters are the year
            // and month.
            String s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;

            ZentaRaEntities ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            bool simulate = parameters.ContainsKey("simulate") ? (bool)parameters["simulate"] : false;
            hr_cust_md_conf mdConf = parameters.ContainsKey("mdConf") ? (hr_cust_md_conf)parameters["mdConf"] : null;
            hr_md_emp_md0015 empPayrollControl = parameters.ContainsKey("empPayrollControl") ? (hr_md_emp_md0015)parameters["empPayrollControl"] : null;

            // Nothing is written in simulation mode or when no context is given.
            if (simulate == false && ent != null)
            {
                if (empPayrollControl != null)
                {
                    // mdConf is dereferenced here without a check, so callers must supply it
                    // whenever empPayrollControl is given.
                    if (mdConf.payroll == "1")
                    {
                        // The latest movement strictly before s_date gives the state before the
                        // change, and the next query gives the movement starting on s_date.
                        hr_md_emp_md0002 empmovement = ent.hr_md_emp_md0002.Where(x => x.emp_id == empPayrollControl.emp_id && x.start_date.CompareTo(s_date) < 0).OrderByDescending(x=>x.start_date).FirstOrDefault();
                        hr_md_emp_md0002 empmovementforsal = ent.hr_md_emp_md0002.Where(x => x.emp_id == empPayrollControl.emp_id && x.start_date == s_date).FirstOrDefault();
                        if (mdConf.md_type == "empmd0002")
                        {
                            // Entering payroll group 01 on s_date sets retro_date to s_date
                            // outright, even if an earlier retro date was pending.
                            if ((empmovement == null || empmovement.payroll_group != "01") && empmovementforsal.payroll_group == "01")
                            {
                                empPayrollControl.retro_date = s_date;
                                ent.SaveChanges();
                            }
                            else
                            {
                                // Only changes in a month after the last paid month need a retro
                                // run.
                                if (s_date.Substring(0, 6).CompareTo(empPayrollControl.payment_up_to) > 0)
                                {
                                    // An empty retro_date means none is pending; otherwise only an
                                    // earlier date replaces it, so the earliest one is kept.
                                    if (empPayrollControl.retro_date == "" || empPayrollControl.retro_date.CompareTo(s_date) > 0)
                                    {
                                        empPayrollControl.retro_date = s_date;
                                        ent.SaveChanges();
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (s_date.Substring(0, 6).CompareTo(empPayrollControl.payment_up_to) > 0)
                            {
                                if (empPayrollControl.retro_date == "" || empPayrollControl.retro_date.CompareTo(s_date) > 0)
                                {
                                    empPayrollControl.retro_date = s_date;
                                    ent.SaveChanges();
                                }
                            }
                        }


                        // The correction flag is set and saved whether or not retro_date changed.
                        empPayrollControl.correction_status = "1";
                        ent.SaveChanges();                    
                    }
                }
            }            
        }
    }
}
