/*
 * Gives each test a fresh entity store, emptied in the constructor, builds request dictionaries in
 * the shape the validation checks read, and calls a PrePAValidation method by its name through
 * reflection on the shared Instance. The assembly attribute makes xUnit run the tests one at a
 * time.
 */
using System.Collections.Generic;
using SoldeVex.ZentaRa.Extended.HR.PA.Validation;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    /// <summary>Starts each test from an empty store and calls a check by its name, as the product does.</summary>
    public abstract class StoreTest
    {
        protected readonly ZentaRaEntities ent = new ZentaRaEntities();

        protected StoreTest()
        {
            ent.Clear();
        }

        /// <summary>
        /// data holds alternating keys and values, so ("emp_id", "E001") sets dataEntity["emp_id"]
        /// = "E001". An odd count makes data[i + 1] throw. landscape is always "100", and itypeMode
        /// is left out when null.
        /// </summary>
        protected static Dictionary<string, object> Params(string mdType, object itypeMode, params string[] data)
        {
            var dataEntity = new Dictionary<string, object>();
            for (int i = 0; i < data.Length; i += 2)
                dataEntity[data[i]] = data[i + 1];
            var parameters = new Dictionary<string, object> { { "mdType", mdType }, { "landscape", "100" }, { "dataEntity", dataEntity } };
            if (itypeMode != null)
                parameters["itypeMode"] = itypeMode;
            return parameters;
        }

        protected SolreraResult Check(string check, Dictionary<string, object> parameters)
        {
            parameters["ent"] = ent;
            // Removing an earlier response means a reused dictionary can't report the previous
            // call's result.
            parameters.Remove("response");
            var args = new object[] { parameters };
            typeof(PrePAValidation).GetMethod(check).Invoke(PrePAValidation.Instance, args);
            // The dictionary is read back from args[0] after Invoke, which also picks up a
            // replacement if the check takes the parameter by ref.
            var response = (Dictionary<string, object>)args[0];
            // When the check leaves no response, the result is null, and the tests treat that as
            // passing.
            return response.ContainsKey("response") ? (SolreraResult)response["response"] : null;
        }
    }
}
