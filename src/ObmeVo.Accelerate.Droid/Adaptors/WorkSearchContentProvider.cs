/*
 * Search-suggestion provider that answers work-search suggestion queries by running a view model's
 * autocomplete command and packing the results into a cursor. Query takes the typed text from the
 * URI's last segment. GetWorkViewModelAndRequest picks the all-works or created-by-me view model
 * from the URI and sets the request's scope flags, and GetQuerySuggestions builds the rows. The
 * provider is not exported, reports one fixed MIME type, and rejects inserts, updates and deletes.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using Android.Speech;
using Android.Util;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Enum;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using System;
using Uri = Android.Net.Uri;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    [ContentProvider(new[] { AUTHORITY }, Exported = false)]
    public class WorkSearchContentProvider : ContentProvider
    {
        public const string AUTHORITY = "com.obmevo.accelerate.WorkSearchContentProvider";
        public const string QuerySuggestions_MIME_TYPE = "vnd.android.cursor.dir/vnd.com.obmevo.accelerate.QuerySuggestions";
        // Cursor columns are the row id, the suggestion's display text, and the intent data passed
        // back when a suggestion is picked.
        private static readonly string[] _cursorColumns = { BaseColumns.Id, SearchManager.SuggestColumnText1, SearchManager.SuggestColumnIntentData };

        public override bool OnCreate()
        {
            return true;
        }

        public override string GetType(Uri uri)
        {
            return QuerySuggestions_MIME_TYPE;
        }

        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            string query = uri.LastPathSegment;
            // When the last segment is the suggest path itself, no text was typed, and null is
            // returned instead of a cursor.
            if (!SearchManager.SuggestUriPathQuery.Equals(query, StringComparison.InvariantCultureIgnoreCase))
            {
                JobSearchAutoComplete autoCompleteRequest;
                BaseWorkViewModel viewModel = GetWorkViewModelAndRequest(uri.ToString(), query, out autoCompleteRequest);

                return GetQuerySuggestions(query, viewModel, autoCompleteRequest);
            }

            return null;
        }

        private ICursor GetQuerySuggestions(string query, BaseWorkViewModel viewModel, JobSearchAutoComplete autoCompleteRequest)
        {
            // The results are read right after Execute returns, so the cursor holds whatever the
            // view model has at that moment.
            viewModel.LoadAllWorkAutoCompleteSearchResultsCommand.Execute(autoCompleteRequest);
            var suggestionList = viewModel.AllWorkAutoCompleteSearchResults;
            var cursor = new MatrixCursor(_cursorColumns);
            // MatrixCursor rows take Java objects, so each string is wrapped as a Java string.
            Converter<string, Java.Lang.Object> converter = new Converter<String, Java.Lang.Object>(s => new Java.Lang.String(s));

            int counter = 0;
            if (suggestionList != null && suggestionList.Count > 0)
            {
                foreach (string suggestion in viewModel.AllWorkAutoCompleteSearchResults)
                {
                    // Ids count from 1, and each suggestion fills both the text and the intent
                    // data: ["java", "javascript"] gives rows (1, java, java) and (2, javascript,
                    // javascript). A null or empty list yields an empty cursor.
                    counter++;
                    cursor.AddRow(Array.ConvertAll(
                        new string[] { counter.ToString(), suggestion, suggestion },
                        converter));
                }
            }
            return cursor;
        }

        private BaseWorkViewModel GetWorkViewModelAndRequest(string uri, string query, out JobSearchAutoComplete autoComplete)
        {
            autoComplete = new JobSearchAutoComplete();
            autoComplete.LookupValue = query;
            BaseWorkViewModel viewModel = null;

            // A URI that contains "allworks" in any letter case, after its first character, uses
            // the work-search view model; all other URIs search the jobs created by the user.
            if (uri.IndexOf("allworks", 0, StringComparison.InvariantCultureIgnoreCase) > 0)
            {
                viewModel = App.Locator.WorkSearchViewModel;
                // A BestFit list sets both the best-fit and all-works flags; any other all-works
                // list type sets only all-works.
                if (viewModel.CommonCriteria.WorkListType.Equals(nameof(WorkListType.BestFit)))
                {
                    autoComplete.FlgBestFit = true;
                    autoComplete.FlgAllWorks = true;
                    autoComplete.FlgJobsCreated = false;
                }
                else
                {
                    autoComplete.FlgBestFit = false;
                    autoComplete.FlgAllWorks = true;
                    autoComplete.FlgJobsCreated = false;
                }
            }
            else
            {
                viewModel = App.Locator.WorkCreatedByMeViewModel;
                autoComplete.FlgBestFit = false;
                autoComplete.FlgAllWorks = false;
                autoComplete.FlgJobsCreated = true;
            }

            return viewModel;
        }

        #region Not required methods
        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            throw new NotSupportedException();
        }

        public override Uri Insert(Uri uri, ContentValues values)
        {
            throw new NotSupportedException();
        }

        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
