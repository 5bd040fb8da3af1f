/*
 * Holds the name, title, url and action strings of a program initial entry, each starting as an
 * empty string. The entry is filled from JSON through Load or from four values.
 */
using System;
using System.Text.Json.Serialization;

namespace SmartPlatform
{
	public class ProgramInitial : Disposable
	{
		[JsonIgnore]
		public int ProgramInitialId { get; set; }
		[Equal]
		public string InitialName { get; set; } = "";
		[Equal]
		public string InitialTitle { get; set; } = "";
		[Equal]
		public string InitialUrl { get; set; } = "";
		[Equal]
		public string InitialAction { get; set; } = "";

		public ProgramInitial()
		{
		}

		public ProgramInitial(JsonList Base)
		{
			if (Base != null)
			{
				Load(Base);
			}
		}

		/// <summary>
		/// Arguments come in the order name, title, action, url, which differs from the property
		/// order. A null argument replaces the empty-string default.
		/// </summary>
		public ProgramInitial(string Name, string Title, string Action, string Url)
		{
			InitialName = Name;
			InitialTitle = Title;
			InitialAction = Action;
			InitialUrl = Url;
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
			}
			base.Dispose(true);
		}
	}
}
