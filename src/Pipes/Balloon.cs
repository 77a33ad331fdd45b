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
        private TrayItem trayItem = new TrayItem();
        private TrayItemBubbleWindow bubbleWindow = new TrayItemBubbleWindow();
        public void StatusBarBalloon(string notify)
        {
            // A closed bubble window is disposed, so each call shows a new one.
            bubbleWindow = new TrayItemBubbleWindow();

            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Add(trayItem);

            // Only the title carries the notice; the two body lines are filled with a single
            // space.
            bubbleWindow.Title = notify;  //"Mensaje"
            bubbleWindow.Text = " ";
            bubbleWindow.Text2 = " ";
            bubbleWindow.IconType = Autodesk.AutoCAD.Windows.IconType.Info;

            trayItem.ShowBubbleWindow(bubbleWindow);
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();

            // Errors raised while the tray item is being removed are swallowed, so closing a
            // bubble never throws.
            bubbleWindow.Closed += (object o, TrayItemBubbleWindowClosedEventArgs args) =>
            {
                //Remove from TrayItem collection
                //The bubble window is immediately disposed when it is closed
                try
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Remove(trayItem);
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
            bubbleWindow = new TrayItemBubbleWindow();
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Add(trayItem);

            bubbleWindow.Title = notify;  //"Mensaje"
            bubbleWindow.Text = text;
            bubbleWindow.Text2 = " ";
            bubbleWindow.IconType = Autodesk.AutoCAD.Windows.IconType.Info;

            trayItem.ShowBubbleWindow(bubbleWindow);
            Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.Update();

            bubbleWindow.Closed += (object o, TrayItemBubbleWindowClosedEventArgs args) =>
            {
                //Remove from TrayItem collection
                //The bubble window is immediately disposed when it is closed
                try
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.StatusBar.TrayItems.Remove(trayItem);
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

            trayItem.CloseBubbleWindows();
        }
    }
}
