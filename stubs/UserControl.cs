// Stand-in for the ZentaRa product: the user-control service that looks up descriptions, combo data and
// parameters in the same store that ZentaRaEntities opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent.ServiceContract;

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent.ServiceContract
{
    /// <summary>
    /// Looks up rows in the shared store by reflection: a table name picks the ZentaRaEntities
    /// property of that name. Rows that have a landscape column count only when it matches the
    /// landscape argument. GetDynamicParameter drops a leading "p:" and returns val1 of the
    /// matching base_cust_parameter row, or default(T) when there is none; its date and context
    /// arguments are not used.
    /// </summary>
    public interface IUserControl
    {
        string GetDynamicDesc(string landscape, string table, string date, string value, string context);
        List<ComboItem> GetComboData(string landscape, string table, string valueField, string textField);
        T GetDynamicParameter<T>(string landscape, string parameter, string date, string context);
    }

    public class ComboItem
    {
        public string Value { get; set; }
    }
}

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent.Implementation
{
    public class UserControlImplementation : IUserControl
    {
        public string GetDynamicDesc(string landscape, string table, string date, string value, string context)
        {
            var row = RowsOf(table, landscape).FirstOrDefault(x => Holds(x, value) && Matches(x, context));
            if (row == null)
                return "";
            return row.GetType().GetProperty("description") != null ? Column(row, "description") : value;
        }

        public List<ComboItem> GetComboData(string landscape, string table, string valueField, string textField)
        {
            return RowsOf(table, landscape).Select(x => new ComboItem { Value = Column(x, valueField) }).ToList();
        }

        public T GetDynamicParameter<T>(string landscape, string parameter, string date, string context)
        {
            var name = parameter.StartsWith("p:") ? parameter.Substring(2) : parameter;
            var val1 = new ZentaRaEntities().base_cust_parameter.Where(x => x.landscape == landscape && x.param == name).Select(x => x.val1).FirstOrDefault();
            return val1 == null ? default(T) : (T)Convert.ChangeType(val1, typeof(T));
        }

        private static IEnumerable<object> RowsOf(string table, string landscape)
        {
            var rows = (IEnumerable)typeof(ZentaRaEntities).GetProperty(table).GetValue(new ZentaRaEntities());
            return rows.Cast<object>().Where(x => x.GetType().GetProperty("landscape") == null || Column(x, "landscape") == landscape);
        }

        private static string Column(object row, string name)
        {
            var column = row.GetType().GetProperty(name);
            return column == null ? null : (string)column.GetValue(row);
        }

        private static bool Holds(object row, string value)
        {
            return row.GetType().GetProperties().Any(x => (string)x.GetValue(row) == value);
        }

        private static bool Matches(object row, string context)
        {
            foreach (var pair in (context ?? "").Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var columnValue = pair.Split(new string[] { ":" }, StringSplitOptions.None);
                if (columnValue.Length == 2 && Column(row, columnValue[0]) != columnValue[1])
                    return false;
            }
            return true;
        }
    }
}
