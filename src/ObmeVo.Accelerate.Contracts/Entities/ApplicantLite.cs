/*
 * Holds one applicant to a job: the inherited User fields plus the time they applied, a numeric
 * status, a job seeker id, a skill list and a selection flag.
 */
using System;
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class ApplicantLite: User
    {
        private DateTime _appliedon;
        private int _status;
        private int _jobseekerid;
        private IList<JobDomainTech> _skills;
        private bool _isSelected;
        public DateTime AppliedOn
        {
            get { return _appliedon; }
            set { Set(() => AppliedOn, ref _appliedon, value); }
        }

        public int Status
        {
            get { return _status; }
            set { Set(() => Status, ref _status, value); }
        }
        public int JobSeekerId
        {
            get { return _jobseekerid; }
            set { Set(() => JobSeekerId, ref _jobseekerid, value); }
        }
        /// <summary>
        /// Set compares list references, so adding to or removing from the current Skills list
        /// raises no PropertyChanged; only assigning another list does.
        /// </summary>
        public IList<JobDomainTech> Skills
        {
            get { return _skills; }
            set{ Set(() => Skills, ref _skills, value);}
        }
        public bool IsSelected { get { return _isSelected; } set { Set(() => IsSelected, ref _isSelected, value); } }
    }
}
