/*
 * Keeps validation rules for each property as pairs of a predicate and a message, runs them on
 * demand, and reports the results through events. Subclasses register rules with AddRule and then
 * call ValidateModel. ValidateModel clears earlier errors, fires a reset event for every property
 * that has rules, collects the messages of failing predicates into modelErrors, and fires one
 * event for each failing property. Reset does the same clearing without evaluating any rules. User
 * prompts and focus requests are forwarded to whichever handler subscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using GalaSoft.MvvmLight.Command;
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.ViewModel
{
	public abstract class ValidatableViewModel : BaseViewModel
	{
		/// <summary>
		/// Maps a property name to its rules; each predicate returns true when the value is
		/// acceptable, and the string is the message recorded when it returns false.
		/// </summary>
		protected readonly Dictionary<string, List<Tuple<Func<bool>, string>>> validationRule =
			new Dictionary<string, List<Tuple<Func<bool>, string>>>();

		protected readonly Dictionary<string, List<string>> modelErrors =
			new Dictionary<string, List<string>>();

		protected bool HasError { get; set; }

		public delegate void ModelValidationErrorHandler(ModelValidationError e);

		public event ModelValidationErrorHandler OnModelValidationError;

		public delegate Task<DialogResult> NotifyUser(string message, string title, DialogMode mode);

		public delegate void SetFocusDelegate(string name);

		public event SetFocusDelegate OnSetFocus;

		public event NotifyUser OnNotifyUser;

		protected ValidatableViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService)
			: base(logger, navigationService, authorizationService)
		{

		}

		protected Task<DialogResult> NotifyUserWithMessage(string msg,
			string title = "", DialogMode mode = DialogMode.OK)
		{
			// Yields null when no handler is subscribed, so callers that await the result need a
			// subscriber.
			return OnNotifyUser?.Invoke(msg, title, mode);
		}

		protected void AddRule(string propertyName, Func<bool> ShouldBe, string errorMsg)
		{
			if (!validationRule.ContainsKey(propertyName))
			{
				validationRule[propertyName] = new List<Tuple<Func<bool>, string>>();
			}

			// Duplicates are not filtered, so adding the same rule twice reports its message
			// twice.
			validationRule[propertyName].Add(new Tuple<Func<bool>, string>(ShouldBe, errorMsg));
		}

		protected void ValidateModel()
		{
			modelErrors.Clear();
			ResetErrors();
			// Group rules based on Error Key

			foreach (var errorGroup in validationRule.GroupBy(a => a.Key, a => a.Value))
			{
				// Get rules which returned false
				foreach (var err in errorGroup.SelectMany(a => a).Where(a => !a.Item1.Invoke()))
				{
					// Dictionary keys are unique, so each group holds exactly one rule list; e.g.
					// "Name" with rule A passing and rule B failing ends as modelErrors["Name"] =
					// [B's message].
					if (!modelErrors.ContainsKey(errorGroup.Key))
					{
						modelErrors[errorGroup.Key] = new List<string>();
					}

					modelErrors[errorGroup.Key].Add(err.Item2);
				}
			}

			HasError = modelErrors.Count > 0;

			if (HasError && OnModelValidationError != null)
			{
				foreach (var err in modelErrors)
				{
					OnModelValidationError(new ModelValidationError()
					{
						Error = err.Value,
						Property = err.Key
					});
				}
			}
		}

		private void ResetErrors()
		{
			// Reset events carry a one-item list holding null instead of real messages, one event
			// for each property that has rules.
			var empty = new List<string> { null };
			// Fire all values now.
			foreach (var key in validationRule.Keys.Distinct())
			{
				OnModelValidationError?.Invoke(new ModelValidationError()
				{
					Error = empty,
					Property = key
				});
			}
		}

		public virtual void Reset()
		{
			this.modelErrors.Clear();
			this.HasError = false;
			ResetErrors();
		}

		protected void SetFocus(string propertyName)
		{
			OnSetFocus?.Invoke(propertyName);
		}

	}
}
