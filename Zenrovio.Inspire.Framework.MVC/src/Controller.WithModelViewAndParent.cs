using System;

namespace Zenrovio.Inspire.Framework.MVC
{
	public abstract class Controller<TModel, TView, TViewType, TParent> : Controller<TModel,TView,TViewType>
		where TModel : class
		where TView : class, IView
		where TParent : Controller
	{
		#region Ctor

		/// <summary>
		/// Initializes a new Controller instance with the specified parent.
		/// </summary>
		/// <param name="parent"></param>
		public Controller(TParent parent)
		{
			this._parent = parent;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the parent associated with the controller.
		/// </summary>
		public TParent Parent
		{
			get
			{
				return this._parent;
			}
		}

		#endregion

		#region IDisposable Members

		public override void Dispose()
		{
			base.Dispose();

			if (this._parent != null)
			{
				// The parent is only dereferenced, not disposed.
				this._parent = null;
			}
		}

		#endregion

		#region Fields

		private TParent _parent;

		#endregion
	}
}
