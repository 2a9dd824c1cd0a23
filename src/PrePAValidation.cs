/*
 * Gives PrePAValidation a lazily created shared instance, reached through the Instance property,
 * and a log4net logger for the class.
 */
using log4net;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;

using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SysData;
using SoldeVex.ZentaRa.Extended.HR.PA.Validation;
using SoldeVex.Core.Utility;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    public partial class PrePAValidation
    {
        /// <summary>
        /// Stays null until Instance is first read, then holds the object every later read returns.
        /// </summary>
        private static PrePAValidation instance = null;
        /// <summary>
        /// The logger takes its name from the declaring type via reflection, so it follows the
        /// class without a hard-coded string.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static PrePAValidation Instance
        {
            get
            {
                if (instance == null)
                    instance = new PrePAValidation();
                return instance;
            }
        }
    }
}
