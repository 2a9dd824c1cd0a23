/*
 * Tests the absence and absence-quota checks against one seeded store: employee E001 has a stored
 * absence from 20270105 to 20270108 and a quota of type 0100 covering all of 2027. Each check
 * answers with the val1 text of a seeded base_cust_parameter row, so the tests compare
 * message.text with those texts. A null result from Check means the check passed.
 */
using System;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.SysData;
using Xunit;

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    public class AbsenceTests : StoreTest
    {
        /// <summary>
        /// Worked out from today's date, so the past and future cases stay valid whenever the tests
        /// run; they are 30 days either side, as yyyyMMdd.
        /// </summary>
        private static readonly string future = DateTime.Today.AddDays(30).ToString("yyyyMMdd");
        private static readonly string past = DateTime.Today.AddDays(-30).ToString("yyyyMMdd");

        public AbsenceTests()
        {
            // The expected message texts in every test below must equal one of these val1 values.
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_TM_VALIDATE_ABSENCE", val1 = "absence overlaps" });
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_TM_EDIT_ABSENCE", val1 = "absence dates changed" });
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_TM_VALIDATE_ABSENCE_QUOTA", val1 = "quota overlaps" });
            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_TM_EDIT_ABSENCEQUOTA", val1 = "quota dates changed" });
            ent.Add(new hr_md_emp_md0018 { emp_id = "E001", start_date = "20270105", end_date = "20270108" });
            ent.Add(new hr_md_emp_md0017 { emp_id = "E001", start_date = "20270101", end_date = "20271231", absencetype = "0100" });
        }

        [Fact]
        public void AbsenceOverlappingAStoredOneIsRefused()
        {
            // 20270107 to 20270110 shares days 7 and 8 with the stored absence, so the insert is
            // refused with type "E" and success false.
            var response = Check("CheckAbsenceDateandType", Params("empmd0018", SystUtility.InfotypeMode.INSERT,
                "emp_id", "E001", "start_date", "20270107", "end_date", "20270110", "absence_type", "0100"));

            Assert.False(response.success);
            Assert.Equal("E", response.message.type);
            Assert.Equal("absence overlaps", response.message.text);
        }

        [Fact]
        public void FutureAbsenceOverlappingNothingPasses()
        {
            Assert.Null(Check("CheckAbsenceDateandType", Params("empmd0018", SystUtility.InfotypeMode.INSERT,
                "emp_id", "E001", "start_date", future, "end_date", future, "absence_type", "0100")));
        }

        [Fact]
        public void PastAbsencePassesOnlyWhenForced()
        {
            // The same dictionary is used for both calls, so setting forceAction is the only
            // difference: without it a past absence is refused with the overlap text, with it the
            // check passes.
            var parameters = Params("empmd0018", SystUtility.InfotypeMode.INSERT,
                "emp_id", "E001", "start_date", past, "end_date", past, "absence_type", "0100");
            Assert.Equal("absence overlaps", Check("CheckAbsenceDateandType", parameters).message.text);

            parameters["forceAction"] = true;
            Assert.Null(Check("CheckAbsenceDateandType", parameters));
        }

        [Fact]
        public void AbsenceUpdateMayNotChangeItsDates()
        {
            // In UPDATE mode the _ref keys carry the stored dates: start_date 20270106 differs
            // from start_date_ref 20270105, so the change is refused, while equal dates pass.
            Assert.Equal("absence dates changed", Check("CheckAbsenceDateandType", Params("empmd0018", SystUtility.InfotypeMode.UPDATE,
                "start_date", "20270106", "end_date", "20270108", "start_date_ref", "20270105", "end_date_ref", "20270108")).message.text);
            Assert.Null(Check("CheckAbsenceDateandType", Params("empmd0018", SystUtility.InfotypeMode.UPDATE,
                "start_date", "20270105", "end_date", "20270108", "start_date_ref", "20270105", "end_date_ref", "20270108")));
        }

        [Fact]
        public void QuotaOverlappingOneOfTheSameTypeIsRefused()
        {
            // Quota keys use absencetype, the column name of hr_md_emp_md0017. 20270601 to
            // 20280531 overlaps the stored 2027 quota from June to December; the same range with
            // type 0200 passes, so only a quota of the same type blocks.
            var response = Check("CheckAbsenceQuotaDateandType", Params("empmd0017", SystUtility.InfotypeMode.Add,
                "emp_id", "E001", "start_date", "20270601", "end_date", "20280531", "absencetype", "0100"));
            Assert.False(response.success);
            Assert.Equal("quota overlaps", response.message.text);

            Assert.Null(Check("CheckAbsenceQuotaDateandType", Params("empmd0017", SystUtility.InfotypeMode.Add,
                "emp_id", "E001", "start_date", "20270601", "end_date", "20280531", "absencetype", "0200")));
        }

        [Fact]
        public void QuotaEditMayNotChangeItsDates()
        {
            // In Edit mode an end_date of 20271130 against end_date_ref 20271231 is refused even
            // though the start dates match.
            Assert.Equal("quota dates changed", Check("CheckAbsenceQuotaDateandType", Params("empmd0017", SystUtility.InfotypeMode.Edit,
                "start_date", "20270101", "end_date", "20271130", "start_date_ref", "20270101", "end_date_ref", "20271231")).message.text);
        }
    }
}
