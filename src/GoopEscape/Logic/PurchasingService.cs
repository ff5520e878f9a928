/*
 * Abstract base for purchasing platforms that lets each one act as a container service and as a
 * viewer target exposed as IPurchasingPlatform.
 */
using System;
using UnityLibrary.View;
using UnityLibrary.Services;
using UnityLibrary.Social.Purchasing;

namespace GoopEscape.Logic
{
	public abstract class PurchasingService : PurchasingPlatform, IDisposable, IService, IViewerTarget
	{
		#region Constructors

		protected PurchasingService()
			: base()
		{}

		#endregion

		#region Properties

		#region IViewerTarget

		Type IViewerTarget.TargetType
		{
			get
			{
				return typeof(IPurchasingPlatform);
			}
		}

		object IViewerTarget.Target
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IService

		public Type ServiceType 
		{ 
			get 
			{
				// Reports the base type rather than GetType(), unlike the other services here, so
				// every subclass answers as PurchasingService.
				return typeof(PurchasingService);
			}
		}

		#endregion

		#endregion

		#region Methods

		#region IDisposable

		public virtual void Dispose()
		{}

		#endregion

		#endregion

		#region Events

		#region PurchasingPlatform

		public abstract event Action Inited;

		#endregion

		#endregion
	}
}
