/*
 * Helpers for building and recoloring text views. GenerateTextView makes a centered TextView in a
 * given color. ChangeTextColor walks a view tree depth first and recolors every TextView below the
 * root, including subclasses such as Button and EditText.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Quadarix.Mobile.AndroidApp
{
    public static class ViewUtils
    {
        public static Android.Widget.TextView GenerateTextView(Activity activity, String text, Color color)
        {
            Android.Widget.TextView view = new Android.Widget.TextView(activity)
                   {
                       Text = text, 
                       Gravity = Android.Views.GravityFlags.Center, 
                   };
            view.SetTextColor(color);
            return view;
        }

        public static void ChangeTextColor(Android.Views.ViewGroup root, Color color)
        {
            for (int i = 0; i < root.ChildCount; i++)
            {
                Android.Views.View view = root.GetChildAt(i);
                // Groups are recursed into rather than recolored, so TextViews nested at any depth
                // are reached.
                if (view is Android.Views.ViewGroup)
                {
                    ChangeTextColor((Android.Views.ViewGroup) view, color);
                }
                else
                {
                    if (view != null && view is Android.Widget.TextView)
                    {
                        ((Android.Widget.TextView) view).SetTextColor(color);
                    }
                }
            }
        }
    }
}
