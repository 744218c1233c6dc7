/*
 * Holds a performer as the inherited User fields plus a job seeker id and a skill list; unlike
 * ApplicantLite it has no application time, status or selection flag.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class PerformerLite: User
    {
        private int _jobseekerid;
        private IList<JobDomainTech> _skills;

        public int JobSeekerId
        {
            get { return _jobseekerid; }
            set { Set(() => JobSeekerId, ref _jobseekerid, value); }
        }
        public IList<JobDomainTech> Skills
        {
            get { return _skills; }
            set { Set(() => Skills, ref _skills, value); }
        }
    }
}
