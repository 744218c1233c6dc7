/*
 * Describes a user: department, email, name and employee id, site and location, project details, a
 * numeric user type, admin and access flags, unit and country codes, a rating and a profile
 * picture URL. ApplicantLite, PerformerLite and UserProfile derive from it, so these fields travel
 * with each of them. Every setter notifies listeners through Set, and only when the new value
 * differs.
 */
using System;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class User : BaseEntity
    {
        private string _department;
        public string Department
        {
            get { return _department; }
            set { Set(() => Department, ref _department, value); }
        }

        private string _emailId;
        public string EmailId
        {
            get { return _emailId; }
            set { Set(() => EmailId, ref _emailId, value); }
        }

        private string _empName;
        public string EmpName
        {
            get { return _empName; }
            set { Set(() => EmpName, ref _empName, value); }
        }

        /// <summary>
        /// EmpId is a string, not an int, so ids compare as text.
        /// </summary>
        private string _empId;
        public string EmpId
        {
            get { return _empId; }
            set { Set(() => EmpId, ref _empId, value); }
        }

        private bool _onSite;
        public bool OnSite
        {
            get { return _onSite; }
            set { Set(() => OnSite, ref _onSite, value); }
        }

        private bool _jobCreation;
        public bool JobCreation
        {
            get { return _jobCreation; }
            set { Set(() => JobCreation, ref _jobCreation, value); }
        }

        /// <summary>
        /// Nullable, so a missing project end date stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _projectEndDate;
        public DateTime? ProjectEndDate
        {
            get { return _projectEndDate; }
            set { Set(() => ProjectEndDate, ref _projectEndDate, value); }
        }

        private string _projectType;
        public string ProjectType
        {
            get { return _projectType; }
            set { Set(() => ProjectType, ref _projectType, value); }
        }

        private DateTime? _rbsd;
        public DateTime? Rbsd
        {
            get { return _rbsd; }
            set { Set(() => Rbsd, ref _rbsd, value); }
        }

        /// <summary>
        /// Holds an int; the UserType constants give 0 for Applicant and AppServiceProvider and 1
        /// for Performer.
        /// </summary>
        private int _userType;
        public int UserType
        {
            get { return _userType; }
            set { Set(() => UserType, ref _userType, value); }
        }

        /// <summary>
        /// IsAdmin and Access are independent flags; nothing here sets one from the other.
        /// </summary>
        private bool _isAdmin;
        public bool IsAdmin
        {
            get { return _isAdmin; }
            set { Set(() => IsAdmin, ref _isAdmin, value); }
        }

        private bool _access;
        public bool Access
        {
            get { return _access; }
            set { Set(() => Access, ref _access, value); }
        }
        private string _unitCode;
        public string UnitCode
        {
            get { return _unitCode; }
            set { Set(() => UnitCode, ref _unitCode, value); }
        }

        private string _location;
        public string Location
        {
            get { return _location; }
            set { Set(() => Location, ref _location, value); }
        }

        /// <summary>
        /// A plain int with no range check in the setter.
        /// </summary>
        private int _accelerateRating;
        public int AccelerateRating
        {
            get { return _accelerateRating; }
            set { Set(() => AccelerateRating, ref _accelerateRating, value); }
        }
        private string _countryCode;

        public string CountryCode
        {
            get { return _countryCode; }
            set { Set(() => CountryCode, ref _countryCode, value); }
        }

        /// <summary>
        /// The backing field spells Url while the property is ProfilePicURL, so bindings and
        /// name-based mapping must use the upper-case form.
        /// </summary>
        private string _profilePicUrl;
        public string ProfilePicURL
        {
            get { return _profilePicUrl; }
            set { Set(() => ProfilePicURL, ref _profilePicUrl, value); }
        }

    }
}
