// Does the ZentaRa product's part for one check: fills the store, builds the parameters of a new
// absence that overlaps a stored one, calls the check and prints the response.
using System;
using System.Collections.Generic;
using SoldeVex.ZentaRa.Extended.HR.PA.Validation;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.SysData;

class Program
{
    static void Main()
    {
        var ent = new ZentaRaEntities();
        ent.Add(new base_cust_parameter { landscape = "100", param = "HR_TM_VALIDATE_ABSENCE", val1 = "The absence overlaps an absence already recorded." });
        ent.Add(new hr_md_emp_md0018 { emp_id = "E001", start_date = "20270105", end_date = "20270108" });

        var parameters = new Dictionary<string, object>
        {
            { "mdType", "empmd0018" },
            { "itypeMode", SystUtility.InfotypeMode.INSERT },
            { "landscape", "100" },
            { "ent", ent },
            { "dataEntity", new Dictionary<string, object> { { "emp_id", "E001" }, { "start_date", "20270107" }, { "end_date", "20270110" }, { "absence_type", "0100" } } }
        };
        PrePAValidation.Instance.CheckAbsenceDateandType(ref parameters);

        if (parameters.ContainsKey("response"))
        {
            var response = (SolreraResult)parameters["response"];
            Console.WriteLine(response.message.type + ": " + response.message.text);
        }
        else
        {
            Console.WriteLine("The check passed.");
        }
    }
}
