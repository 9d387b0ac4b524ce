/*
 * Finds which monitor a WPF window or a screen point lies on, using the Windows Forms Screen list,
 * and falls back to the primary screen when none contains it. ScaleFactor supplies the
 * device-pixel ratio that CurrentScreen(Window) needs to compare WPF units with screen pixels.
 * ListUpScreen reports each screen's top-left corner.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;

namespace Days.LrdUtility
{
    public class ScreenClass
    {
        public static Screen CurrentScreen(Window w)
        {
            //メインモニタの確認
            // The window's Left, Top and size are in WPF device-independent units while
            // Screen.Bounds is in pixels, so the center is scaled to pixels by the DPI factor.
            System.Windows.Point scale = ScaleFactor(w);
            // For example, Left 100, width 800, Top 50 and height 600 at 150% scaling give a
            // center of (500, 350) units, or (750, 525) pixels.
            System.Drawing.Point centerWindow = new System.Drawing.Point((int)((w.Left + w.ActualWidth / 2) * scale.X), (int)((w.Top + w.ActualHeight / 2) * scale.Y));
            Screen currentScreen = null;

            foreach (System.Windows.Forms.Screen theScreen in System.Windows.Forms.Screen.AllScreens)
            {
                // If more than one screen contains the point, the last one in AllScreens wins.
                if (theScreen.Bounds.Contains(centerWindow))
                {
                    currentScreen = theScreen;
                }
            }

            if (currentScreen == null)
            {
                //モニタが見つからなかった
                currentScreen = System.Windows.Forms.Screen.PrimaryScreen;
            }

            return currentScreen;
        }

        public static Screen CurrentScreen(Tools.POINT  pos)
        {
            //メインモニタの確認
            Screen currentScreen = null;
            foreach (System.Windows.Forms.Screen theScreen in System.Windows.Forms.Screen.AllScreens)
            {
                // The point goes through the explicit conversion from Tools.POINT and is taken as
                // pixels, with no DPI scaling applied.
                if (theScreen.Bounds.Contains((System.Drawing.Point)pos))
                {
                    currentScreen = theScreen;
                }
            }

            if (currentScreen == null)
            {
                //モニタが見つからなかった
                currentScreen = System.Windows.Forms.Screen.PrimaryScreen;
            }

            return currentScreen;
        }
        //高DPI環境の比率取得
        public static System.Windows.Point ScaleFactor(Window w)
        {
            //高解像度パネル
            PresentationSource presentationSource = PresentationSource.FromVisual(w);
            if ((presentationSource != null) && (presentationSource.CompositionTarget != null))
            {
                System.Windows.Media.Matrix m = presentationSource.CompositionTarget.TransformToDevice;
                // M11 and M22 are the horizontal and vertical scales, 1.0 at 96 DPI and 1.5 at 144
                // DPI. A window with no presentation source yet gets (1, 1).
                return new System.Windows.Point(m.M11, presentationSource.CompositionTarget.TransformToDevice.M22);
            }
            return new System.Windows.Point(1.0, 1.0);
        }
   
       //高解像度モニタ環境では間違った値を返す可能性がある
        public static List<System.Windows.Point> ListUpScreen()
        {
            Screen[] sc;
            sc = Screen.AllScreens;
            List<System.Windows.Point>  ret= new List<System.Windows.Point>();

            foreach (Screen s in sc)
            {
                ret.Add(new System.Windows.Point(s.Bounds.X, s.Bounds.Y));
            }
            return ret;
        }

    }
}
