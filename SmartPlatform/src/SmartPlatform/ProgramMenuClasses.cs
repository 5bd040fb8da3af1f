/*
 * Indexes class menus three levels deep: by platform, then menu type, then application class id,
 * building each level when it is first needed. Adding to an existing key replaces the stored menu.
 * Lookups return null as soon as any level is missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform
{ 
	public class ProgramMenuClasses : Disposable
	{
		public int Count
		{
			// Counts platforms only; after Add(P1, M1, 5, a), Add(P1, M2, 7, b) and Add(P2, M1, 5,
			// c) it reads 2.
			get => Items.Count;
		}

		public ProgramMenuClass this[PlatformType Platform , MenuType MenuType , int ApplicationClassId]
		{
			get => Get(Platform, MenuType, ApplicationClassId);
		}

		private readonly Dictionary<PlatformType, Dictionary<MenuType, Dictionary<int, ProgramMenuClass>>> Items = new Dictionary<PlatformType, Dictionary<MenuType, Dictionary<int, ProgramMenuClass>>>();

		public ProgramMenuClasses()
		{
		}

		public IEnumerator<ProgramMenuPlatforms> GetEnumerator()
		{
			return Enumerable.Empty<ProgramMenuPlatforms>().GetEnumerator();
		}

		public void Add(PlatformType PlatformType, MenuType MenuType, int ApplicationClassId, ProgramMenuClass menuClass)
		{
			if (!Items.TryGetValue(PlatformType, out var menuTypes))
			{
				menuTypes = new Dictionary<MenuType, Dictionary<int, ProgramMenuClass>>();
				Items[PlatformType] = menuTypes;
			}

			if (!menuTypes.TryGetValue(MenuType, out var classMenus))
			{
				classMenus = new Dictionary<int, ProgramMenuClass>();
				menuTypes[MenuType] = classMenus;
			}

			classMenus[ApplicationClassId] = menuClass;
		}

		public ProgramMenuClass Get(PlatformType platformType, MenuType MenuType, int applicationClassId)
		{
			if (Items.TryGetValue(platformType, out var menuTypes) && menuTypes.TryGetValue(MenuType, out var classMenus) &&  classMenus.TryGetValue(applicationClassId, out var menuClass))
            {
				return menuClass;
            }
			return null;
		}

		public override Json ToJson()
		{
			return new Json(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (Items != null)
					{
						// Only the outer dictionary is emptied, and the stored ProgramMenuClass
						// objects are not disposed here.
						Items.Clear();
					}
				}
				disposed = true;
			}
			base.Dispose(true);
		}

		internal void Clear()
		{
			Items.Clear();
		}
	}
}
