/*
 * Holds the context passed along one draw pass: the item and page container, the bound event
 * element, and the draw type, position and design type. It also holds a root path that defaults to
 * "/object/". Copy constructors clone a base option and replace Position or Type, so child
 * elements get an altered context without changing the parent's option.
 */
using System;

	public class DrawOption : Disposable {
		public bool IsDesign {
			get;
			set;
		}
		[LoadIgnore]
		public ObjectItem Item {
			get;
			set;
		}
		/// <summary>
		/// 当前页面容器
		/// </summary>
		public ObjectItem Container {
			get;
			set;
		}
		/// <summary>
		/// 事件元素绑定
		/// 当点击此元素时触发的事件元素
		/// </summary>
		public string Event {
			get;
			set;
		}
		/// <summary>
		/// 页面绘制类型
		/// </summary>
		public DrawType Type {
			get;
			set;
		}
		/// <summary>
		/// 描述绘制位置
		/// 方便为元素添加额外操作
		/// </summary>
		public DrawPosition Position {
			get;
			set;
		}
		public DesignType DesignType {
			get;
			set;
		}
		/// <summary>
		/// 引用文件路径地址
		/// </summary>
        public string RootUrl { get; set; } = "/object/";
		/// <summary>
		/// 创建新的绘制选项
		/// </summary>
		public DrawOption(DrawType Type) {
			this.Type = Type;
		}
		/// <summary>
		/// 创建新的绘制选项
		/// 使用此方式会自动为传参的RunOption实例设置绘制类型
		/// </summary>
		public DrawOption(RunOption RunOption, DrawType Type) {
			this.Type = Type;
			// Also hands the same Type to RunOption.SetDrawType, so this option and RunOption
			// receive one draw type.
			RunOption.SetDrawType(Type);
		}
		/// <summary>
		/// 使用基础中重新传参创建绘制选项
		/// </summary>
		public DrawOption(DrawOption Base) {
			// Copies Container, Item, DesignType, Event, Position and Type only; IsDesign and
			// RootUrl are not copied, so the copy starts with false and "/object/".
			this.Container = Base.Container;
			this.Item = Base.Item;
			this.DesignType = Base.DesignType;
			this.Event = Base.Event;
			this.Position = Base.Position;
			this.Type = Base.Type;
		}
		/// <summary>
		/// 使用基础中重新传参创建绘制选项
		/// </summary>
		public DrawOption(DrawOption Base, DrawPosition Position) : this(Base) {
			this.Position = Position;
		}
		/// <summary>
		/// 使用基础中重新传参创建绘制选项
		/// </summary>
		public DrawOption(DrawOption Base, DrawType Type) : this(Base) {
			this.Type = Type;
		}
		/// <summary>
		/// 测试此节点是否是当前容器
		/// 如果是容器则不被纳入绘制范围
		/// </summary>
		internal bool IsContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			// Returns false only when page loading is None, a Container is set and it equals Item;
			// every other case, including a null Container, returns true.
			if (RunOption.Page.PageLoading == DrawLoading.None && Container != null && Container == Item) {
				return false;
			}
			return true;
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				// 设置资源已被清理
				disposed = true;
			}
			base.Dispose(true);
		}
	}
