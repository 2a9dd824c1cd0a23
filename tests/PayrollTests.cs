/*
 * Tests CheckValMDTemp, CheckEmployeeMovement and the save step
 * UpdateRetroAndCorrectionStatInEmpStat. Payroll group 01 is seeded with periode and retro limit
 * 202611. E001 has an assignment since 20200101 with movement type 01 in office JKT. Offices JKT
 * and BDG map to tax offices T1 and T2, and parameters name 01 as the hiring type and 09 as the
 * terminating type.
 */
using System.Collections.Generic;
using SoldeVex.ZentaRa.Extended.HR.PA.Validation;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.SysData;
using Xunit;

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    public class PayrollTests : StoreTest
    {
        public PayrollTests()
        {
            ent.Add(new hr_tr_payroll_group_maintenance { landscape = "100", payroll_group = "01", periode = "202611", retro_limitation = "202611" });
            ent.Add(new hr_md_emp_md0002 { landscape = "100", emp_id = "E001", start_date = "20200101", end_date = "99991231", movement_type = "01", payroll_group = "01", employee_office = "JKT" });
            ent.Add(new base_cust_ref_emp_office { emp_subarea = "JKT", tax_office = "T1" });
            ent.Add(new base_cust_ref_emp_office { emp_subarea = "BDG", tax_office = "T2" });
            ent.Add(new base_cust_ref_mov_type { code = "01", description = "Hiring" });
            ent.Add(new base_cust_ref_mov_type { code = "09", description = "Terminate" });
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_MOV_TYPE_HIRING", val1 = "01" });
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_MOV_TYPE_TERMINATE", val1 = "09" });
        }

        /// <summary>
        /// Puts the dates both in the entity data and as s_date and e_date at the top level of the
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> Temp(string mdType, SystUtility.InfotypeMode mode, string s_date, string e_date)
        {
            var parameters = Params(mdType, mode, "start_date", s_date, "end_date", e_date);
            parameters["emp_id"] = "E001";
            parameters["s_date"] = s_date;
            parameters["e_date"] = e_date;
            return parameters;
        }

        /// <summary>
        /// Builds a CREATE of an open-ended assignment for E001 in payroll group 01 with status A
        /// and an empty reason.
        /// </summary>
        private Dictionary<string, object> Movement(string movement_type, string office, string start_date)
        {
            var parameters = Params("empmd0002", SystUtility.InfotypeMode.CREATE, "movement_type", movement_type, "reason", "", "payroll_group", "01",
                "employee_status", "A", "employee_office", office, "start_date", start_date, "end_date", "99991231");
            parameters["emp_id"] = "E001";
            return parameters;
        }

        [Fact]
        public void TemporaryDataBeforeRetroLimitIsRefused()
        {
            // 20261001 falls in 202610, before the retro limit 202611, so it is refused with the
            // limit in the text; November passes.
            var response = Check("CheckValMDTemp", Temp("empmd00T1", SystUtility.InfotypeMode.Insert, "20261001", "20261031"));
            Assert.Equal("You can not update Master Data Payroll Related backward from retro limit period (202611).", response.message.text);

            Assert.Null(Check("CheckValMDTemp", Temp("empmd00T1", SystUtility.InfotypeMode.Insert, "20261101", "20261130")));

            // E002 has no stored assignment; with payroll_group 01 set in the entity data, both md
            // types pass for November.
            foreach (var withoutAssignment in new[] { Temp("empmd00T1", SystUtility.InfotypeMode.Insert, "20261101", "20261130"), Temp("empmd00T2", SystUtility.InfotypeMode.Insert, "20261101", "20261130") })
            {
                withoutAssignment["emp_id"] = "E002";
                ((Dictionary<string, object>)withoutAssignment["dataEntity"])["payroll_group"] = "01";
                Assert.Null(Check("CheckValMDTemp", withoutAssignment));
            }
        }

        [Fact]
        public void TemporaryDataBeforeHiringDateIsRefused()
        {
            ent.Add(new hr_md_emp_md0015 { landscape = "100", emp_id = "E001", hiring_date = "20261115" });

            // The hiring date 20261115 lies inside the November range, so the update is refused
            // even though November is not before the retro limit.
            var response = Check("CheckValMDTemp", Temp("empmd00T1", SystUtility.InfotypeMode.Update, "20261101", "20261130"));

            Assert.Equal("You can not update Master Data Payroll Related backward from hiringdate (20261115).", response.message.text);
        }

        [Fact]
        public void ApprovedTemporaryDataCannotBeDeleted()
        {
            ent.Add(new hr_md_emp_md00T3 { landscape = "100", emp_id = "E001", start_date = "20261201", end_date = "20261231", isApprove = "1" });
            ent.Add(new hr_md_emp_md00T3 { landscape = "100", emp_id = "E001", start_date = "20270101", end_date = "20270131", isApprove = "0" });

            // Deleting the row whose dates belong to the approved row (isApprove "1") is refused;
            // the row with isApprove "0" may be deleted.
            Assert.Equal("You can not delete this data because it has been approved",
                Check("CheckValMDTemp", Temp("empmd00T3", SystUtility.InfotypeMode.Delete, "20261201", "20261231")).message.text);
            Assert.Null(Check("CheckValMDTemp", Temp("empmd00T3", SystUtility.InfotypeMode.Delete, "20270101", "20270131")));
        }

        [Fact]
        public void SecondHiringIsRefused()
        {
            // E001 already has an assignment with the hiring type 01, so another one is refused.
            var response = Check("CheckEmployeeMovement", Movement("01", "JKT", "20270101"));

            Assert.Equal("Employee Assignment with movement type Hiring is Already Exist for this employee.", response.message.text);
        }

        [Fact]
        public void TaxOfficeChangeMustStartOnTheFirst()
        {
            // Moving from JKT (T1) to BDG (T2) changes the tax office, so a start on the 15th is
            // refused and a start on the 1st passes.
            var response = Check("CheckEmployeeMovement", Movement("05", "BDG", "20270115"));
            Assert.Equal("Employee Assignment jika (pindah KPP (Kantor Pajak) / tax office berbeda dari sebelumnya), harus diubah dengan start date diawal bulan (Tanggal 1).", response.message.text);

            Assert.Null(Check("CheckEmployeeMovement", Movement("05", "BDG", "20270101")));
        }

        [Fact]
        public void OfficeWithoutTaxOfficeIsRefused()
        {
            // SBY has no base_cust_ref_emp_office row, so no tax office can be found for it.
            var response = Check("CheckEmployeeMovement", Movement("05", "SBY", "20270101"));

            Assert.Equal("Tax Office not define in field Tax Office in data assignment or in Employee Office Data", response.message.text);
        }

        [Fact]
        public void TerminationInRetentionAsksForConfirmation()
        {
            // With no md0010 rows the termination passes. After two data type 02 rows are added,
            // the second of which runs from 20260101 to 20271231 and so covers 20270101, it gets a
            // warning "W" with action "1", and forceAction lets it through.
            Assert.Null(Check("CheckEmployeeMovement", Movement("09", "JKT", "20270101")));
            ent.Add(new hr_md_emp_md0010 { emp_id = "E001", data_type = "02", start_date = "20240101", end_date = "20241231" });
            ent.Add(new hr_md_emp_md0010 { emp_id = "E001", data_type = "02", start_date = "20260101", end_date = "20271231" });

            var response = Check("CheckEmployeeMovement", Movement("09", "JKT", "20270101"));
            Assert.Equal("W", response.message.type);
            Assert.Equal("1", response.message.action);

            var forced = Movement("09", "JKT", "20270101");
            forced["forceAction"] = true;
            Assert.Null(Check("CheckEmployeeMovement", forced));
        }

        /// <summary>
        /// Calls the static post-save method by reflection from the assembly of PrePAValidation and
        /// returns the control row it was given, so the tests read the retro_date and
        /// correction_status the method set. The paid period is 202611 and retro_date starts empty.
        /// </summary>
        private hr_md_emp_md0015 SavePayrollData(string s_date, string emp_id = "E001", string md_type = "empmd0008")
        {
            var control = new hr_md_emp_md0015 { landscape = "100", emp_id = emp_id, payment_up_to = "202611", retro_date = "" };
            var parameters = new Dictionary<string, object> { { "s_date", s_date }, { "ent", ent }, { "empPayrollControl", control },
                { "mdConf", new hr_cust_md_conf { md_type = md_type, payroll = "1" } } };
            var post = typeof(PrePAValidation).Assembly.GetType("Norvedex.ZentaRa.Extended.HR.PA.Validation.PostPAValidation");
            post.GetMethod("UpdateRetroAndCorrectionStatInEmpStat").Invoke(null, new object[] { parameters });
            return control;
        }

        [Fact]
        public void SaveAfterPaidPeriodSetsRetroDate()
        {
            // 20261215 lies after the paid period 202611, so retro_date becomes that date and
            // correction_status becomes "1".
            var control = SavePayrollData("20261215");

            Assert.Equal("20261215", control.retro_date);
            Assert.Equal("1", control.correction_status);
        }

        [Fact]
        public void FirstAssignmentInPayrollGroup01SetsRetroDate()
        {
            // E002's first assignment starts 20261101 in group 01. Saved as empmd0002 on that
            // date, it sets retro_date, unlike the empmd0008 save in the paid period below.
            ent.Add(new hr_md_emp_md0002 { landscape = "100", emp_id = "E002", start_date = "20261101", end_date = "99991231", payroll_group = "01" });

            Assert.Equal("20261101", SavePayrollData("20261101", "E002", "empmd0002").retro_date);
        }

        [Fact]
        public void SaveInPaidPeriodKeepsRetroDate()
        {
            // 20261101 falls inside the paid period 202611, so retro_date stays empty while
            // correction_status is still set to "1".
            var control = SavePayrollData("20261101");

            Assert.Equal("", control.retro_date);
            Assert.Equal("1", control.correction_status);
        }
    }
}
