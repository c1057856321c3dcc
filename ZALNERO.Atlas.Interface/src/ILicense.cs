/*
 * License operations. Activation by product key or from a file, revocation and validation each
 * return an ILicenseResult. The optional oldLicense bytes let callers supply a previous license
 * when activating.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface ILicense
    {
        ILicenseResult ActivateLicense(string productKey, string customer = null, string companyInfo = null, string email = null, byte[] oldLicense = null);
        
        ILicenseResult ActivateLicenseFromFile(string licenseFilePath, byte[] oldLicense = null);
        
        ILicenseResult RevokeLicense();
        
        ILicenseResult ValidateLicense();
        
        string GetHardwareId();
        
        bool CanActivate();
        
        void CleanupDir();

    }
}
