/*
 * Groups categories, initiatives and skills as observable collections behind plain
 * auto-properties, so replacing a whole collection raises no PropertyChanged.
 */
using System.Collections.ObjectModel;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class JobMasterData
    {
        public ObservableCollection<JobCategory> Categories { get; set; }
        public ObservableCollection<JobInitiative> Initiatives {get;set;}
        public ObservableCollection<SkillInfo> Skills { get; set; }
    }
}
