/*
 * One filter group in a search: a type key, a display name and its list of FilterAttribute values.
 */
using System;
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class SearchFilter : BaseEntity
    {

        private string _type;

        public string Type
        {
            get { return _type; }
            set { Set(() => Type, ref _type, value); }
        }

        private string _typeName;

        public string TypeName
        {
            get { return _typeName; }
            set { Set(() => TypeName, ref _typeName, value); }
        }

        private IList<FilterAttribute> _filterValues;

        public IList<FilterAttribute> FilterValues
        {
            get { return _filterValues; }
            set { Set(() => FilterValues, ref _filterValues, value); }
        } 

        /// <summary>
        /// Copies Type and TypeName but starts FilterValues as a new empty list, so values must be
        /// added to the clone separately, and edits to the clone's list never touch the original's.
        /// </summary>
        public SearchFilter Clone()
        {
            return new SearchFilter() { Type = this.Type, TypeName = this.TypeName, FilterValues = new List<FilterAttribute>() };
        }


    }
}
