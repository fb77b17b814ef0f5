/*
 * Supplies licences to the .NET LicenseProvider mechanism. At runtime it loads the stored licence
 * through the LicensingController passed as the instance. It turns a missing or invalid licence
 * into a LicenseException. In any other usage mode it returns the fixed design-mode licence.
 */
using System.ComponentModel;
using System;
namespace Dranefen.Global.Licensing
{
    public class SerialBasedLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context,
          Type type, object instance, bool allowExceptions)
        {
            if (context.UsageMode == LicenseUsageMode.Runtime)
            {                
                try
                {
                    // The instance is expected to be a LicensingController. Invalid-licence errors
                    // from loading are rethrown with the unlicensed-use message, with the original
                    // kept as the inner exception.
                    LicensingController controller = instance as LicensingController;
                    
                    SerialBasedLicense controlLicense = controller.LoadLicense(controller.TargetProduct);
                
                    if (controlLicense == null)
                    {
                        throw new LicenseException(type, instance);
                    }

                    SerialBasedLicense license;

                    license = controlLicense;
               
                    return license;
                }

                catch (InvalidLicenseException e)
                {
                    throw new LicenseException(type, instance, Strings.LicensingUnLicensedUse, e);
                }
            }
            else
            {
                return SerialBasedLicense.DesignModeLicense;
            }
        }
    }
}
