using System.Collections.Generic;
using ObmeVo.Accelerate.Contracts.Entities;
using System;
using Newtonsoft.Json;
using ObmeVo.Accelerate.Core.Extensions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.ObjectModel;

namespace ObmeVo.Accelerate.Core.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The username setting key
        /// </summary>
        private const string UserNameKey = "settings_username";

        /// <summary>
        /// The user location setting key
        /// </summary>
        private const string LocationKey = "settings_location";

        /// <summary>
        /// The user department setting key
        /// </summary>
        private const string DepartmentKey = "settings_department";

        /// <summary>
        /// The user profile photo url setting key.
        /// </summary>
        private const string UserProfileUrlKey = "settings_userprofileurl";

        /// <summary>
        /// The user job category setting key.
        /// </summary>
        private const string JobCategoryKey = "settings_workcategory";

        /// <summary>
        /// The user job initiative setting key.
        /// </summary>
        private const string JobInitiativeKey = "settings_JobInitiative";

        /// <summary>
        /// The user job skills setting key.
        /// </summary>
        private const string JobSkillsKey = "settings_JobSkills";

        /// <summary>
        /// The user on site setting key
        /// </summary>
        private const string UserOnSiteKey = "settings_UserOnSite";

        /// <summary>
        /// The user can create job setting key
        /// </summary>
        private const string JobCreationKey = "settings_JobCreation";

        /// <summary>
        /// The user email key
        /// </summary>
        private const string EmailKey = "settings_email";

        /// <summary>
        /// The user can access job setting key
        /// </summary>
        private const string AccessKey = "settings_CanAccess";

        /// <summary>
        /// The user country setting key
        /// </summary>
        private const string CountryCodeKey = "settings_CountryCode";

        /// <summary>
        /// The username default
        /// </summary>
        private static readonly string UserNameDefault = string.Empty;

        /// <summary>
        /// The location default
        /// </summary>
        private static readonly string LocationDefault = string.Empty;

        /// <summary>
        /// The department default
        /// </summary>
        private static readonly string DepartmentDefault = string.Empty;

        /// <summary>
        /// The user profile photo url default.
        /// </summary>
        private static readonly string UserProfileUrlDefault = string.Empty;

        /// <summary>
        /// The user empty value default.
        /// </summary>
        private static readonly string EmptyvalueDefault = string.Empty;

        /// <summary>
        /// The user on site default
        /// </summary>
        private static readonly bool UserOnSiteDefault = true;

        /// <summary>
        /// The user can create job default
        /// </summary>
        private static readonly bool JobCreationDefault;

        /// <summary>
        /// The email default
        /// </summary>
        private static readonly string EmailDefault = string.Empty;

        /// <summary>
        /// The user can access job default
        /// </summary>
        private static readonly bool AccessDefault;

        /// <summary>
        /// The country code default
        /// </summary>
        private static readonly string CountryCodeDefault = string.Empty;

        /// <summary>
        /// This is an in-memory copy of the stored job skills, kept so that most reads need not
        /// parse JSON again.
        /// </summary>
        private static CachedObject<ObservableCollection<JobDomainTech>> jobSkills;

        /// <summary>
        /// Gets the app settings.
        /// </summary>
        /// <value>
        /// The application settings.
        /// </value>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Gets or sets the account name.
        /// </summary>
        /// <value>
        /// The account name.
        /// </value>
        public static string UserName
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserNameKey, UserNameDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(UserNameKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the user location.
        /// </summary>
        /// <value>
        /// The user location.
        /// </value>
        public static string Location
        {
            get
            {
                return AppSettings.GetValueOrDefault(LocationKey, LocationDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(LocationKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the user department.
        /// </summary>
        /// <value>
        /// The user department.
        /// </value>
        public static string Department
        {
            get
            {
                return AppSettings.GetValueOrDefault(DepartmentKey, DepartmentDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(DepartmentKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the user profile photo URL.
        /// </summary>
        /// <value>
        /// The user profile photo URL.
        /// </value>
        public static string UserProfileUrl
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserProfileUrlKey, UserProfileUrlDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(UserProfileUrlKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public static string Email
        {
            get
            {
                return AppSettings.GetValueOrDefault(EmailKey, EmailDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(EmailKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the work category.
        /// </summary>
        /// <value>
        /// The work category.
        /// </value>
        public static string WorkCategory
        {
            get
            {
                return AppSettings.GetValueOrDefault(JobCategoryKey, EmptyvalueDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(JobCategoryKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the job initiatives.
        /// </summary>
        /// <value>
        /// The job initiatives.
        /// </value>
        public static string JobInitiatives
        {
            get
            {
                return AppSettings.GetValueOrDefault(JobInitiativeKey, EmptyvalueDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(JobInitiativeKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the job skills.
        /// </summary>
        /// <value>
        /// The job skills.
        /// </value>
        public static ObservableCollection<JobDomainTech> JobSkills
        {
            get
            {
                // An empty or expired in-memory list falls through to a reload, so an empty
                // collection is never served from memory.
                if (jobSkills?.Data?.Count > 0)
                {
                    return jobSkills.Data;
                }

                // On a first run the stored value is an empty string; the JSON parser then returns
                // null, which the next line turns into an empty collection.
                jobSkills = AppSettings.GetValueOrDefault(JobSkillsKey, EmptyvalueDefault).FromJson<CachedObject<ObservableCollection<JobDomainTech>>>();
                // The returned empty collection is not kept, so items added to it are not saved;
                // assign the property to persist.
                return (jobSkills?.Data) ?? new ObservableCollection<JobDomainTech>();
            }

            set
            {
                // Each write starts a new one-day window; for example, a write at 10:00 UTC stays
                // valid until 10:00 UTC the next day.
                jobSkills = new CachedObject<ObservableCollection<JobDomainTech>>() { Data = value, Expiry = DateTime.UtcNow.AddDays(1) };
                // The wrapper is saved together with its expiry, so the one-day limit still holds
                // after the app restarts.
                AppSettings.AddOrUpdateValue(JobSkillsKey, jobSkills.ToJson());
            }
        }

        /// <summary>
        /// Gets or sets a value whether the user is on site or not.
        /// </summary>
        /// <value>
        /// is the user on site or not.
        /// </value>
        public static bool IsUserOnSite
        {
            get
            {
                // When nothing has been stored yet, the user counts as on site.
                return AppSettings.GetValueOrDefault(UserOnSiteKey, UserOnSiteDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(UserOnSiteKey, value);
            }
        }

        /// <summary>
        /// Gets or sets a value of user weather he can create job or not
        /// </summary>
        /// <value>
        /// is user able to create job
        /// </value>
        public static bool CanCreate
        {
            get
            {
                // When nothing has been stored yet, job creation is off, because the default is
                // false.
                return AppSettings.GetValueOrDefault(JobCreationKey, JobCreationDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(JobCreationKey, value);
            }
        }

        /// <summary>
        /// Gets or sets a value of user weather he can view job or not
        /// </summary>
        /// <value>
        /// is user able to view job
        /// </value>
        public static bool CanAccess
        {
            get
            {
                // When nothing has been stored yet, job access is off, because the default is
                // false.
                return AppSettings.GetValueOrDefault(AccessKey, AccessDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(AccessKey, value);
            }
        }

        /// <summary>
        /// Gets or sets a value of user country.
        /// </summary>
        /// <value>
        /// The country code.
        /// </value>
        public static string CountryCode
        {
            get
            {
                return AppSettings.GetValueOrDefault(CountryCodeKey, CountryCodeDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(CountryCodeKey, value);
            }
        }
    }
}
