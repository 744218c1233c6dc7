/*
 * Carries an autocomplete lookup string and three independent flags for all works, jobs created
 * and best fit. Nothing in the class makes the flags exclusive, so any mix of them can be set, and
 * each setter notifies listeners through Set.
 */
namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class JobSearchAutoComplete: BaseEntity
    {
        private string _lookupValue;

        public string LookupValue
        {
            get { return _lookupValue; }
            set { Set(() => LookupValue, ref _lookupValue, value); }
        }

        private bool _flgallworks;

        public bool FlgAllWorks
        {
            get { return _flgallworks; }
            set { Set(() => FlgAllWorks, ref _flgallworks, value); }
        }

        private bool _flgjobscreated;

        public bool FlgJobsCreated
        {
            get { return _flgjobscreated; }
            set { Set(() => FlgJobsCreated, ref _flgjobscreated, value); }
        }

        private bool _flgbestfit;

        public bool FlgBestFit
        {
            get { return _flgbestfit; }
            set { Set(() => FlgBestFit, ref _flgbestfit, value); }
        }

    }
}
