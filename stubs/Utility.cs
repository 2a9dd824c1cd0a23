// Stand-in for the ZentaRa product: its date conversions and infotype modes.
using System;
using System.Globalization;

namespace SoldeVex.ZentaRa.Product.HR.WebComponent.Util
{
    /// <summary>
    /// Dates are plain digit strings in the invariant culture: DB8 is yyyyMMdd, DB14 is
    /// yyyyMMddHHmmss, and an int SAP date is read as the same eight digits.
    /// </summary>
    public static class Converter
    {
        public static string DatetimeToDateStrDB8(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static DateTime DateStrDB14ToDatetime(string date)
        {
            return DateTime.ParseExact(date, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
    public class SystUtility
    {
        public enum InfotypeMode
        {
            INSERT,
            UPDATE,
            Insert,
            Update,
            Delete,
            View,
            CREATE,
            Add,
            Edit
        }
    }
}

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent
{
    public enum InfotypeMode
    {
        Change
    }
}

namespace SoldeVex.Core.Utility.Interfaces
{
    public interface IDateTimeInterface
    {
        DateTime SAPDateToDateTime(int sapDate);
        string DatetimeToDateStrDB14(DateTime date);
    }
}

namespace SoldeVex.Core.Utility.Implementations
{
    using SoldeVex.Core.Utility.Interfaces;

    public class DateTimeImplementation : IDateTimeInterface
    {
        public DateTime SAPDateToDateTime(int sapDate)
        {
            return DateTime.ParseExact(sapDate.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public string DatetimeToDateStrDB14(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
