/*
 * Maps each platform to a single ProgramMenu.
 */
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform
{
	public class ProgramMenuPlatforms : Disposable
	{

		private DisposableDictionary<PlatformType, ProgramMenu> Items = new DisposableDictionary<PlatformType, ProgramMenu>();


		public ProgramMenuPlatforms()
		{
		}

		public int Count
		{
			get { return Items != null ? Items.Count : 0; }
		}

		public ProgramMenu this[PlatformType platform]
		{
			get { return Items.ContainsKey(platform) ? Items[platform] : null; }
		}

		/// <summary>
		/// The first menu stored for a platform is kept. A later Add leaves it in place but still
		/// returns the argument it was given.
		/// </summary>
		public ProgramMenu Add(PlatformType platform, ProgramMenu Menus)
		{
			if (!Items.ContainsKey(platform))
			{
				Items.Add(platform, Menus);
			}
			return Menus;
		}

		/// <summary>
		/// Creates and stores an empty ProgramMenu for an unseen platform, whereas the indexer
		/// returns null for one and stores nothing.
		/// </summary>
		internal ProgramMenu Get(PlatformType platform)
		{
			if(!Items.ContainsKey(platform))
			{
				Items.Add(platform, new ProgramMenu());
			}
			return Items[platform];
		}

		public void Clear()
		{
			Items.Clear();
		}

		public IEnumerator<ProgramMenu> GetEnumerator()
		{
			if (Items != null)
			{
				return Items.Values.GetEnumerator();
			}
			return Enumerable.Empty<ProgramMenu>().GetEnumerator();
		}
	}
}
