/*
 * Looks up and removes program initial entries by name, comparing names case-insensitively, so
 * "Home" and "HOME" reach the same entry. A missing name makes the indexer return null and Remove
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace SmartPlatform
{
	public class ProgramInitials : Disposable
	{
		private DisposableDictionary<string, ProgramInitial> Items = new DisposableDictionary<string, ProgramInitial>(StringComparer.OrdinalIgnoreCase);
		public ProgramInitial this[string IinitialName]
		{
			get => Items != null && Items.ContainsKey(IinitialName) ? Items[IinitialName] : null;
		}
		public void Remove(string initialName)
		{
			if (Items != null && Items.ContainsKey(initialName))
			{
				Items.Remove(initialName);
			}
		}

		public ProgramInitials()
		{
		}
	}
}
