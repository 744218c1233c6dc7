/*
 * Extends User with two JobDomainTech lists, a skill set and interests, held separately with no
 * check, so the same entry may appear in both.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class UserProfile : User
    {
        private IList<JobDomainTech> _userSkillSet;

        public IList<JobDomainTech> UserSkillSet
        {
            get { return _userSkillSet; }
            set { Set(() => UserSkillSet, ref _userSkillSet, value); }
        }

        private IList<JobDomainTech> _userInterest;

        public IList<JobDomainTech> UserInterest
        {
            get { return _userInterest; }
            set { Set(() => UserInterest, ref _userInterest, value); }
        }
    }
}
