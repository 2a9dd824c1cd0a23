/*
 * Declares a three-member enum nested in the partial PrePAValidation class, with implicit values
 * Overtime 0, Attendance 1 and Absence 2.
 */
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.Core.Utility;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        
    

        /// <summary>
        /// No values are assigned explicitly, so reordering or inserting members changes each
        /// member's underlying integer.
        /// </summary>
        public enum CollisionType
        {

            Overtime,
            Attendance,
            Absence
        }
    }

}
