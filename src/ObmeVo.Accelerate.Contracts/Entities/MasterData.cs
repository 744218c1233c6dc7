/*
 * Bundles skills, initiatives and categories as ILists whose setters raise PropertyChanged, unlike
 * JobMasterData, which holds similar data in observable collections behind plain setters. Skills
 * here are JobDomainTech entries, not SkillInfo.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class MasterData : BaseEntity
    {
        private IList<JobDomainTech> _skills;
        public IList<JobDomainTech> Skills
        {
            get { return _skills; }
            set { Set(()=>Skills, ref _skills,value); }
        }
       
        private IList<JobInitiative> _initiatives;
        public IList<JobInitiative> Initiatives
        {
            get { return _initiatives; }
            set { Set(()=>Initiatives, ref _initiatives,value); }
        }

        private IList<JobCategory> _categories;
        public IList<JobCategory> Categories
        {
            get { return _categories; }
            set { Set(()=>Categories, ref _categories,value); }
        }

    }
}
