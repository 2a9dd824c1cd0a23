/*
 * Tests the applicant checks against activity rows of applicant A01 in hr_md_app_md0027, landscape
 * 100. A refusal comes back with success false, and a null result means the check passed.
 */
using System;
using System.Collections.Generic;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.SysData;
using Xunit;

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    public class ApplicantTests : StoreTest
    {
        /// <summary>
        /// Each call adds another row, so a check sees every activity added earlier in the same
        /// test.
        /// </summary>
        private void Activity(string type, string status)
        {
            ent.Add(new hr_md_app_md0027 { landscape = "100", emp_id = "A01", activity_type = type, applicant_status = status });
        }

        private Dictionary<string, object> ActivityParams(string type, string status)
        {
            var parameters = Params("appmd0027", SystUtility.InfotypeMode.Insert,
                "activity_type", type, "applicant_status", status, "start_date", "20270101", "end_date", "99991231");
            parameters["emp_id"] = "A01";
            parameters["userchange"] = "u1";
            return parameters;
        }

        [Fact]
        public void HiredApplicantNeedsEverySelectionActivity()
        {
            // Per the loop, activities 30, 31 and 50 with status 02 are not enough for status 05;
            // the check passes only once 60 is also present. A second 31 row keeps it passing.
            var parameters = Params("appmd0002", SystUtility.InfotypeMode.Insert, "applicant_status", "05", "start_date", "20270101", "end_date", "99991231");
            parameters["emp_id"] = "A01";

            foreach (var type in new[] { "30", "31", "50" })
            {
                Activity(type, "02");
                Assert.False(Check("CheckValActivity", parameters).success);
            }
            Activity("60", "02");
            Assert.Null(Check("CheckValActivity", parameters));
            Activity("31", "02");
            Assert.Null(Check("CheckValActivity", parameters));
        }

        [Fact]
        public void OnlyRegional0888MayPassPrincipalApproval()
        {
            var today = DateTime.Today.ToString("yyyyMMdd");
            ent.Add(new base_sys_user { landscape = "100", user_id = "u1", emp_id = "E9" });
            // The object is kept because the store holds it by reference: setting regional below
            // changes the stored row without adding it again. User u1, set as userchange by
            // ActivityParams, maps to E9, whose assignment starts today.
            var assignment = new hr_md_emp_md0002 { landscape = "100", emp_id = "E9", start_date = today, end_date = "99991231", regional = "0100" };
            ent.Add(assignment);

            Assert.False(Check("CheckValActivityPP", ActivityParams("50", "02")).success);

            assignment.regional = "0888";
            Assert.Null(Check("CheckValActivityPP", ActivityParams("50", "02")));
        }

        [Fact]
        public void SameFullNameAsksForConfirmation()
        {
            ent.Add(new hr_md_emp_md0001 { landscape = "100", emp_id = "E2", full_name = "Budi Santoso", birth_date = "19800101", ktp = "K2" });
            // Mode is null here. E2 has the same full name but a different ktp and birth date; the
            // check asks for confirmation with action "1", and forceAction lets it through.
            var parameters = Params("appmd0001", null, "ktp", "K1", "full_name", "Budi Santoso", "birth_date", "19900101", "start_date", "20270101", "end_date", "99991231");
            parameters["emp_id"] = "A01";

            var response = Check("CheckAppHiring", parameters);
            Assert.False(response.success);
            Assert.Equal("1", response.message.action);

            parameters["forceAction"] = true;
            Assert.Null(Check("CheckAppHiring", parameters));
        }

        [Fact]
        public void OfferingNeedsPassedPrincipalApproval()
        {
            // Offering (60) is refused while the only 50 activity has status 01. After a 50 row
            // with status 02 is added it passes, even though the 01 row is still stored.
            Activity("50", "01");
            Assert.False(Check("CheckValOffering", ActivityParams("60", "01")).success);

            Activity("50", "02");
            Assert.Null(Check("CheckValOffering", ActivityParams("60", "01")));
        }
    }
}
