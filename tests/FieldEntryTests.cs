/*
 * Tests CheckPossibleEntryAndMandatory for md type empmd0002. hr_md_field rows with code 0002 list
 * the fields and their required flag, and base_cust_field_structure says which table holds a
 * field's allowed values. Refusals come back as a fixed text that names the field and the value.
 */
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using Xunit;

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    public class FieldEntryTests : StoreTest
    {
        public FieldEntryTests()
        {
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "movement_type", required = "0" });
            ent.Add(new base_cust_field_structure { landscape = "100", md_type = "empmd0002", field_name = "movement_type", structure_type = "query", table_context = "base_cust_ref_mov_type", field_context = "" });
            ent.Add(new base_cust_ref_mov_type { code = "01", description = "Hiring" });
        }

        /// <summary>
        /// Passes the key and value pairs with a null mode and returns only the message text, or
        /// null when the check passes.
        /// </summary>
        private string Text(params string[] data)
        {
            var response = Check("CheckPossibleEntryAndMandatory", Params("empmd0002", null, data));
            return response == null ? null : response.message.text;
        }

        [Fact]
        public void ValueMustStandInTheQueryTable()
        {
            // base_cust_ref_mov_type has a row with code 01 but none with 99.
            Assert.Equal("Field : movement_type, with data : 99, is not possible entry.", Text("movement_type", "99"));
            Assert.Null(Text("movement_type", "01"));
        }

        [Fact]
        public void QueryContextNarrowsTheRows()
        {
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "employee_office", required = "0" });
            // Per this test, the context "tax_office:office_tax" requires the office row's
            // tax_office to equal the value entered as office_tax: JKT has T1, so T1 passes and T2
            // is refused.
            ent.Add(new base_cust_field_structure { landscape = "100", md_type = "empmd0002", field_name = "employee_office", structure_type = "query", table_context = "base_cust_ref_emp_office", field_context = "tax_office:office_tax" });
            ent.Add(new base_cust_ref_emp_office { emp_subarea = "JKT", tax_office = "T1" });

            Assert.Null(Text("employee_office", "JKT", "office_tax", "T1"));
            Assert.Equal("Field : employee_office, with data : JKT, is not possible entry.", Text("employee_office", "JKT", "office_tax", "T2"));

            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "home_office", required = "0" });
            ent.Add(new base_cust_field_structure { landscape = "100", md_type = "empmd0002", field_name = "home_office", structure_type = "query", table_context = "base_cust_ref_emp_office", field_context = "tax_office:tax_office" });
            // work_office is a lookup field over the same office table whose change_func_target
            // names tax_office; with tax_office T1 given in the data, both fields pass for JKT.
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "work_office", required = "0", @class = "lookupfld", controller_store_emp = "base_cust_ref_emp_office", change_func_target = "tax_office:tax_office" });
            Assert.Null(Text("home_office", "JKT", "work_office", "JKT", "tax_office", "T1"));
        }

        [Fact]
        public void ValueMustStandInTheComboTable()
        {
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "employee_status", required = "0" });
            // A "table" structure uses field_context as the column of allowed values. A passes; K
            // is refused even though it is part of AK, so only a whole value counts.
            ent.Add(new base_cust_field_structure { landscape = "100", md_type = "empmd0002", field_name = "employee_status", structure_type = "table", table_context = "base_cust_ref_emp_status", field_context = "emp_status" });
            ent.Add(new base_cust_ref_emp_status { emp_status = "A" });
            ent.Add(new base_cust_ref_emp_status { emp_status = "AK" });

            Assert.Null(Text("employee_status", "A"));
            Assert.Equal("Field : employee_status, with data : Z, is not possible entry.", Text("employee_status", "Z"));
            Assert.Equal("Field : employee_status, with data : K, is not possible entry.", Text("employee_status", "K"));
        }

        [Fact]
        public void RequiredFieldLeftEmptyIsRefused()
        {
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "reason", required = "1" });

            // An empty string counts as no data for a field whose required flag is "1".
            Assert.Equal("Field : reason (No Data specified) is required.", Text("movement_type", "01", "reason", ""));
        }

        [Fact]
        public void ParameterMakesAMissingFieldRequired()
        {
            // A required flag starting with "p:" is read from the parameter of that name. With no
            // such parameter, leaving reason out of the data passes; once HR_REASON_REQUIRED is
            // "1" the same call is refused.
            ent.Add(new hr_md_field { landscape = "100", code = "0002", field_name = "reason", required = "p:HR_REASON_REQUIRED" });
            Assert.Null(Text("movement_type", "01"));

            ent.Add(new base_cust_parameter { landscape = "100", param = "HR_REASON_REQUIRED", val1 = "1" });
            Assert.Equal("Field : reason (No Data specified) is required.", Text("movement_type", "01"));
        }
    }
}
