/*
 * Describes a paged job search: a starting record and record count, optional search text, flags
 * for best fit, own works and works as performer, and a list of SearchFilter groups.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class SearchRequest : BaseEntity
    {

        /// <summary>
        /// Int fields default to 0, so a request built without setting StartRecordIndex and
        /// NoOfRecords carries 0 for both; the class checks neither value.
        /// </summary>
        private int _startRecordIndex;

        public int StartRecordIndex
        {
            get { return _startRecordIndex; }
            set { Set(() => StartRecordIndex, ref _startRecordIndex, value); }
        }

        private int _noOfRecords;

        public int NoOfRecords
        {
            get { return _noOfRecords; }
            set { Set(() => NoOfRecords, ref _noOfRecords, value); }
        }
        
        private bool _bestFit;

        public bool BestFit
        {
            get { return _bestFit; }
            set { Set(() => BestFit, ref _bestFit, value); }
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set { Set(() => SearchText, ref _searchText, value); }
        }

        private bool _myWorks;

        public bool MyWorks
        {
            get { return _myWorks; }
            set { Set(() => MyWorks, ref _myWorks, value); }
        }

        /// <summary>
        /// Null until assigned; Set compares references, so filters added to the existing list
        /// raise no PropertyChanged.
        /// </summary>
        private IList<SearchFilter> _filters;
        public IList<SearchFilter> Filters
        {
            get { return _filters; }
            set { Set(() => Filters, ref _filters, value); }
        }

        private bool _worksAsPerformer;
        public bool WorksAsPerformer
        {
            get { return _worksAsPerformer; }
            set { Set(() => WorksAsPerformer, ref _worksAsPerformer, value); }
        }
    }
}
