/*
 * Shows a login screen whose two buttons both do the same thing: either click starts
 * CustomerActivity and finishes this activity, so Back does not return here. The button fields are
 * bound by Cheeseknife in OnCreate and released in OnDestroy.
 */
using Android.App;
using Android.OS;
using QuadaRix.Mobile.Logger;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using System;

namespace Quadarix.Mobile.AndroidApp
{
	[Activity]
	public class LoginActivity : BaseActivity
	{
		#region view setup

		[InjectView(Resource.Id.consumerLoginButton)]
		private Button _consumerLoginButton;

		[InjectView(Resource.Id.installerLoginButton)]
		private Button _installerLoginButton;

		protected override bool ShouldShowConnectionChange ()
		{
			// Returning false turns off the base class's connection-change display for this
			// screen.
			return false;
		}
		#endregion

		#region lifecycle

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.activity_login);

			// Binding must follow SetContentView, as the buttons are looked up in the inflated
			// layout.
			Cheeseknife.Inject (this);
			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
			SetSupportActionBar (toolbar);

			_consumerLoginButton.Click += HandleLoginClick;
			_installerLoginButton.Click += HandleLoginClick;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			Cheeseknife.Reset (this);
		}
		#endregion

		#region onclick

		void HandleLoginClick (object sender, EventArgs e)
		{
			StartActivity (typeof(CustomerActivity));
			Finish ();
		}
		#endregion
	}
}
