/*
 * Result types for license operations. LicenseState gives the outcome, LicenseType the kind of
 * license, and LicenseFileUpdate what happened to the local license file. ILicenseResult exposes
 * the raw license bytes, the LicenseInformation dictionary with typed key access, and the product,
 * customer, expiry and usage limits.
 */
using System;
using System.Collections;

namespace ZALNERO.Atlas.Interface
{
    /// <summary>
    /// None is 0, so it is the value of an unset field.
    /// </summary>
    public enum LicenseState
    {
        None,
        Valid,
        Expired,
        LicenseFileNotFound,
        HardwareNotMatched,
    }

    public enum LicenseType
    {
        Full,
        Demo,
        NoLicense
    }

    public enum LicenseFileUpdate
    {
        None,
        NoUpdate,
        Updated,
        Error
    }

    public interface ILicenseResult
    {
        IDictionary LicenseInformation { get; }

        string ProductKey { get; }

        byte[] License { get; }

        LicenseType Type { get; }
        
        LicenseState State { get; }

        DateTime ExpirationDate { get; }

        int ExpirationDays { get; }

        int ExecutionsRemaining { get; }

        string ProductName { get; }

        string ProductId { get; }

        string CustomerName { get; }
        
        string CompanyName { get; }

        string Email { get; }

        string UserName { get; }

        string ComputerName { get; }

        int ConcurrentUsers { get; }

        Version VersionLock { get; }

        /// <summary>
        /// Reads the entry stored under key as type T.
        /// </summary>
        T GetLicenseInfo<T>(string key);

        bool IsBlocked { get; }

        LicenseFileUpdate LocalLicenseFileUpdate { get; }
    }
}
