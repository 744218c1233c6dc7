/*
 * One selectable value inside a SearchFilter's FilterValues list, made of display text, a key, a
 * count and a selection flag, with a Clone that copies it.
 */
using System;
using System.Linq;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class FilterAttribute : BaseEntity
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { Set(() => Text, ref _text, value); }
        }

        private string _filterKey;

        public string FilterKey
        {
            get { return _filterKey; }
            set { Set(() => FilterKey, ref _filterKey, value); }
        }

        private int _count;

        public int Count
        {
            get { return _count; }
            set { Set(() => Count, ref _count, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(() => IsSelected, ref _isSelected, value); }
        }
        /// <summary>
        /// Builds a separate instance with the same four values, so toggling IsSelected on the copy
        /// leaves the original untouched; strings are immutable, so sharing Text and FilterKey is
        /// harmless.
        /// </summary>
        public FilterAttribute Clone()
        {
            return new FilterAttribute() {FilterKey = this.FilterKey, Count = this.Count, IsSelected = this.IsSelected, Text = this.Text };
        }
    }
}
