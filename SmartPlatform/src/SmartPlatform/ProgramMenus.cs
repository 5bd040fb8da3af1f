/*
 * Stores program menus by menu type first and platform second, the reverse of the indexer's
 * argument order, and creates the inner dictionary on first use. Add replaces any menu already
 * stored for the same pair. Get returns null when either key is missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform
{
	public class ProgramMenus : Disposable
	{
		public int Count
		{
			// Counts menu types, not menus; two platforms under one menu type read 1.
			get => Items.Count;
		}

		public ProgramMenu this[PlatformType Platform , MenuType MenuType]
		{
			get => Get(Platform, MenuType);
		}

		private readonly Dictionary<MenuType, Dictionary<PlatformType, ProgramMenu>> Items = new Dictionary<MenuType, Dictionary<PlatformType, ProgramMenu>>();


		public ProgramMenus()
		{
		}

		public ProgramMenus(JsonList Base)
		{
        }

		public ProgramMenus(ProgramMenus Base)
		{
		}

		public IEnumerator<ProgramMenuPlatforms> GetEnumerator()
		{
			return Enumerable.Empty<ProgramMenuPlatforms>().GetEnumerator();
		}

		public void Add(PlatformType platformType,MenuType menuType, ProgramMenu menuClass)
		{
			if (!Items.TryGetValue(menuType, out var Platforms))
			{
				Platforms = new Dictionary<PlatformType, ProgramMenu>();
				Items[menuType] = Platforms;
			}
			Platforms[platformType] = menuClass;
		}

        public ProgramMenu Get(PlatformType platformType, MenuType menuType)
        {
            if (Items.TryGetValue(menuType, out var platforms) && platforms.TryGetValue(platformType, out var menuClass))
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
						// Only the outer dictionary is cleared, and the ProgramMenu objects are
						// not disposed here.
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
