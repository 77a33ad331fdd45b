/*
 * Shows a short informational bubble from an icon in the status-bar tray. Both show methods reuse
 * the same tray item held in a field and make a new bubble window: each call adds the tray item to
 * the status bar, fills the bubble, shows it, and then subscribes a Closed handler that takes the
 * tray item out of the tray again. CloseBarBalloon closes any bubble opened on that shared tray item.
 */
using Autodesk.AutoCAD.Windows;

namespace Pipes
{
    class Balloon
    {
        /// <summary>
        /// The tray item is shared by every call and is removed from the status bar only by the
        /// Closed handler.
        /// </summary>
        private TrayItem ti = new TrayItem();
        private TrayItemBubbleWindow bw = new TrayItemBubbleWindow();
        public void StatusBarBalloon(string notify)
        {
            // A closed bubble window is disposed, so each call shows a new one.
            bw = new TrayItemBubbleWindow();

            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Add(ti);

            // Only the title carries the notice; the two body lines are filled with a single
            // space.
            bw.Title = notify;  //"Mensaje"
            bw.Text = " ";
            bw.Text2 = " ";
            bw.IconType = Autodesk.AutoCAD.Windows.IconType.Info;

            ti.ShowBubbleWindow(bw);
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();

            // Errors raised while the tray item is being removed are swallowed, so closing a
            // bubble never throws.
            bw.Closed += (object o, TrayItemBubbleWindowClosedEventArgs args) =>
            {
                //Remove from TrayItem collection
                //The BW is immediately disposed when it is closed
                try
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Remove(ti);
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();
                }
                catch
                {

                }

            };
        }
        /// <summary>
        /// Works like StatusBarBalloon, but the second argument fills the first body line under the
        /// title.
        /// </summary>
        public void StatusBarBalloon2lines(string notify, string text)
        {
            bw = new TrayItemBubbleWindow();
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Add(ti);

            bw.Title = notify;  //"Mensaje"
            bw.Text = text;
            bw.Text2 = " ";
            bw.IconType = Autodesk.AutoCAD.Windows.IconType.Info;

            ti.ShowBubbleWindow(bw);
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();

            bw.Closed += (object o, TrayItemBubbleWindowClosedEventArgs args) =>
            {
                //Remove from TrayItem collection
                //The BW is immediately disposed when it is closed
                try
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Remove(ti);
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();
                }
                catch
                {

                }

            };
        }
        /// <summary>
        /// Closes bubbles opened on the shared tray item; removing the tray item itself is left to
        /// the Closed handlers.
        /// </summary>
        public void CloseBarBalloon()
        {

            ti.CloseBubbleWindows();
        }
    }
}
