/*
 * Validates an HR master-data entry before it is saved, reading its inputs from a shared
 * parameters dictionary and writing a failed SolreraResult into its "response" key. One check
 * walks the fields configured for the record's type code. It confirms that each filled value
 * resolves to a description or to a combo entry, and that each empty field is not required,
 * stopping at the first failure. The other check runs only when time management is configured for
 * the type: it maps the type's last four characters to a collision kind, runs a time-collision
 * check and turns the prefixed reply into an error or a warning. Neither method writes "response"
 * when everything passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Objects;
using log4net.Repository.Hierarchy;

using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent.Implementation;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent.ServiceContract;

using mTableName = System.String;
using mLandscape = System.String;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// Reads mdType, landscape, emp_id, s_date, ent and dataEntity from parameters; a missing
        /// string key becomes "", and without an entity context the method returns with no check at
        /// all.
        /// </summary>
        public virtual void CheckPossibleEntryAndMandatory(ref Dictionary<string, object> parameters)
        {
            var typeFilter = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            var landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            var emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";

            // A present but null s_date value throws here, because ToString is called before any
            // null test.
            var s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
            s_date = string.IsNullOrEmpty(s_date) ? "" : s_date;

            var ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;

            var dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            // The result starts as success and is stored into parameters only on the failure paths
            // below.
            var result = new SolreraResult();
            var message = new MessageResult();
            message.code = "";
            message.text = "";
            message.type = "S";
            result.message = message;
            result.success = true;

            if (ent != null)
            {
                // The field code is the last four characters of the type, so "PA0019" gives
                // "0019"; a type shorter than four characters throws ArgumentOutOfRangeException.
                var md_code = typeFilter.Substring(typeFilter.Length - 4, 4);
                // Field rules are matched on the short code, while value structures are matched on
                // the full type string.
                var lstFields = ent.hr_md_field.Where(x => x.landscape == landscape && x.code == md_code).ToList();
                var lstAllPossible = ent.base_cust_field_structure.Where(x => x.landscape == landscape && x.md_type == typeFilter).ToList();

                // Set back to true before each structure or lookup check; any false causes an
                // immediate return, so it never carries over to the next field.
                var isPossible = true;
                IUserControl imp = new UserControlImplementation();
                foreach (var field in lstFields)
                {
                    // Fields with no key in dataEntity skip the value checks and go to the reduced
                    // required check in the outer else.
                    if (dataEntity.ContainsKey(field.field_name))
                    {
                        if (dataEntity[field.field_name] != null && !string.IsNullOrWhiteSpace(dataEntity[field.field_name].ToString()))
                        {
                            // Matches the structure by field name without regard to case and takes
                            // the first match.
                            var structure = lstAllPossible.AsParallel().Where(x => x.field_name.ToLower() == field.field_name.ToLower()).FirstOrDefault();
                            if (structure != null)
                            {
                                isPossible = true;
                                // Only "query" and "table" structures are checked; a structure of
                                // any other type lets the value through.
                                if (structure.structure_type == "query")
                                {
                                    var field_context = structure.field_context ?? "";
                                    if (field_context != "")
                                    {
                                        // The context is a list of "name:sourceField" pairs
                                        // separated by "|". Each pair with exactly two parts has
                                        // its source field swapped for that field's current value,
                                        // so "org:org_unit" with org_unit = 5000 becomes
                                        // "org:5000". A source field missing from dataEntity
                                        // throws KeyNotFoundException, and a null value leaves the
                                        // pair unchanged.
                                        foreach (var contextPair in field_context.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                                        {
                                            var contextParts = contextPair.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                            if (contextParts.Length == 2)
                                            {
                                                var contextValue = dataEntity[contextParts[1]];
                                                if (contextValue != null)
                                                {
                                                    field_context = field_context.Replace(contextPair, contextParts[0] + ":" + contextValue.ToString());
                                                }
                                            }
                                        }
                                    }

                                    // The entry is possible only if the dynamic description lookup
                                    // returns non-blank text for the value.
                                    var dsc = imp.GetDynamicDesc(landscape, structure.table_context, s_date, dataEntity[field.field_name].ToString(), field_context);
                                    if (string.IsNullOrWhiteSpace(dsc))
                                    {
                                        isPossible = false;
                                    }
                                }
                                else if (structure.structure_type == "table")
                                {
                                    // The value must equal the Value of some combo entry, compared
                                    // as exact, case-sensitive strings.
                                    var lstCombo = imp.GetComboData(landscape, structure.table_context, structure.field_context, structure.field_context);
                                    var combo = lstCombo.Where(x => x.Value == dataEntity[field.field_name].ToString()).FirstOrDefault();
                                    if (combo == null)
                                    {
                                        isPossible = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no structure, the field's own controller_store_emp acts as
                                // the lookup source, and only for the lookupfld and textlook
                                // classes. A blank source or any other class accepts the value.
                                if (!string.IsNullOrWhiteSpace(field.controller_store_emp))
                                {
                                    isPossible = true;
                                    if (field.@class == "lookupfld" || field.@class == "textlook")
                                    {
                                        var field_context = field.change_func_target ?? "";
                                        if (field_context != "")
                                        {
                                            foreach (var contextPair in field_context.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                                            {
                                                var contextParts = contextPair.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                                                if (contextParts.Length == 2)
                                                {
                                                    // The "[prefixid]" token is stripped from the source
                                                    // field name before it is looked up in dataEntity;
                                                    // otherwise the substitution matches the one above.
                                                    var contextKey = contextParts[1].Replace("[prefixid]", "");
                                                    var contextValue = dataEntity[contextKey];
                                                    if (contextValue != null)
                                                    {
                                                        field_context = field_context.Replace(contextPair, contextParts[0] + ":" + contextValue.ToString());
                                                    }
                                                }
                                            }
                                        }

                                        var dsc = imp.GetDynamicDesc(landscape, field.controller_store_emp, s_date, dataEntity[field.field_name].ToString(), field_context);
                                        if (string.IsNullOrWhiteSpace(dsc))
                                        {
                                            isPossible = false;
                                        }
                                    }
                                }
                            }

                            // The first impossible value ends the whole check, so later fields are
                            // not examined.
                            if (!isPossible)
                            {
                                message.type = "E";
                                message.text = "Field : " + field.field_name + ", with data : " + dataEntity[field.field_name].ToString() + ", is not possible entry.";
                                result.success = false;
                                result.message = message;

                                parameters["response"] = result;
                                return;
                            }
                        }
                        else
                        {
                            //-- Check Required
                            var isRequired = false;
                            // A required setting containing "p:" is a dynamic parameter resolved
                            // for this employee and date. The field is required only when it
                            // resolves to exactly "1"; otherwise only the literal "1" marks it
                            // required. A null required setting throws here.
                            if (field.required.Contains("p:"))
                            {
                                var req = imp.GetDynamicParameter<string>(landscape, field.required, s_date, "emp_id:" + emp_id);
                                if (!string.IsNullOrWhiteSpace(req) && req.CompareTo("1") == 0)
                                {
                                    isRequired = true;
                                }
                            }
                            else
                            {
                                if (field.required.CompareTo("1") == 0)
                                {
                                    isRequired = true;
                                }
                            }
                            if (isRequired)
                            {
                                message.type = "E";
                                message.text = "Field : " + field.field_name + " (No Data specified) is required.";
                                result.success = false;
                                result.message = message;

                                parameters["response"] = result;
                                return;
                            }
                        }
                    }
                    else
                    {
                        //-- Check Required
                        var isRequired = false;
                        // For a field absent from dataEntity, only the "p:" form can make it
                        // required; a literal "1" is not considered in this branch.
                        if (field.required.Contains("p:"))
                        {
                            var req = imp.GetDynamicParameter<string>(landscape, field.required, s_date, "emp_id:" + emp_id);
                            if (!string.IsNullOrWhiteSpace(req) && req.CompareTo("1") == 0)
                            {
                                isRequired = true;
                            }
                        }
                        if (isRequired)
                        {
                            message.type = "E";
                            message.text = "Field : " + field.field_name + " (No Data specified) is required.";
                            result.success = false;
                            result.message = message;

                            parameters["response"] = result;
                            return;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads its inputs from parameters, defaulting itypeMode to Change and integrate and
        /// forceAction to false. It stores a failed result in "response" on an error, or on a
        /// blocking warning that was not forced.
        /// </summary>
        public virtual void CheckValidationTM(ref Dictionary<string, object> parameters)
        {
            var typeFilter = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            var landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            var ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
            var itypeMode = parameters.ContainsKey("itypeMode") ? (InfotypeMode)parameters["itypeMode"] : InfotypeMode.Change;
            var integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            var forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            var keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            var dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            var result = new SolreraResult();
            var message = new MessageResult();
            message.code = "";
            message.text = "";
            message.type = "S";
            result.message = message;
            result.success = true;

            if (ent != null)
            {
                // Time management counts as active for this type only if a configuration row with
                // app_cat "TM" exists for the landscape and full md type.
                var exTm = ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == typeFilter && x.app_cat == "TM").FirstOrDefault();
                if (exTm != null)
                {
                    // The returned message replaces the default success message, so its type and
                    // action decide the outcome.
                    message = ValidateInputWithTimeManagementPolicy(ent, integrate, typeFilter, itypeMode, keyEntity, dataEntity);
                    if (message.type == "E")
                    {
                        result.success = false;
                        result.message = message;
                        parameters["response"] = result;
                        return;
                    }
                    else
                    {
                        // A warning flagged with action "1" is stored as a failure unless
                        // forceAction is set, in which case the same warning lets the save proceed
                        // with no response written.
                        if ((message.action == "1") && !forceAction)
                        {
                            result.success = false;
                            result.message = message;

                            parameters["response"] = result;
                        }
                    }
                }
                else
                {
                    //-- No Action needed because TM is not active for this specific IT-Code.
                }
            }
            else
            {
                //-- No Action needed because no Entity Connection.
            }
        }

        /// <summary>
        /// Returns a message typed "S", "E" or "W" built from the time-collision check; types other
        /// than 0016, 0018 and 0019 return the "S" message without any check.
        /// </summary>
        public virtual MessageResult ValidateInputWithTimeManagementPolicy(ZentaRaEntities ent, bool integrate, string typeFilter, InfotypeMode itypeMode, Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity)
        {
            var message = new MessageResult();
            message.code = "";
            message.text = "";
            message.type = "S";

            CollisionType collType;
            // The last four characters of the type choose the collision kind: 0016 for overtime,
            // 0019 for attendance and 0018 for absence.
            switch (typeFilter.Substring(typeFilter.Length - 4, 4))
            {
                case "0016": collType = CollisionType.Overtime; break;
                case "0019": collType = CollisionType.Attendance; break;
                case "0018": collType = CollisionType.Absence; break;
                default: return message;
            }

            // Any missing or null dataEntity value is passed on as an empty string rather than
            // null.
            Func<string, string> data = key => dataEntity.ContainsKey(key) && dataEntity[key] != null ? dataEntity[key].ToString() : "";
            var collision = ValidateTimeCollision(ent, data("day_before_flag"), data("emp_id"), data("start_date"), data("end_date"), data("time_start"), data("time_end"), collType);
            // A null collision message is treated the same as "OK".
            var text = collision.Message ?? "OK";
            // Replies are prefixed by severity: "E# Overlaps absence" becomes an error with the
            // text "Overlaps absence", and "W#" becomes a warning with action "1", which
            // CheckValidationTM blocks unless forced.
            if (text.StartsWith("E#"))
            {
                message.type = "E";
                message.text = text.Substring(2).Trim();
            }
            else if (text.StartsWith("W#"))
            {
                message.type = "W";
                message.action = "1";
                message.text = text.Substring(2).Trim();
            }
            else if (text != "OK")
            {
                message.type = "E";
                message.text = text;
            }
            return message;
        }
    }
}
