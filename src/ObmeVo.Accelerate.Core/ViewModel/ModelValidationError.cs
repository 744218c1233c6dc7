/*
 * Event data that pairs a property name with its list of validation messages.
 */
using System;
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Core.ViewModel
{
	public class ModelValidationError : EventArgs
	{
		public string Property { get; set; }
		public IList<string> Error { get; set; }
	}
}
