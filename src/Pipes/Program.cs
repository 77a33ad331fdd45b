/*
 * Starts the Cocoa application and, once launching finishes, creates and runs the Pipes game;
 * closing the last window quits the app.
 */
using System;

using MonoMac.AppKit;
using MonoMac.Foundation;

namespace Pipes
{
    class Program
    {
        static void Main(string[] args)
        {
            NSApplication.Init ();
            using (var p = new NSAutoreleasePool ())
            {
                // The delegate must be assigned before NSApplication.Main starts the run loop, or
                // FinishedLaunching would never be called.
                NSApplication.SharedApplication.Delegate = new AppDelegate ();
                NSApplication.Main(args);
            }
        }
    }
    class AppDelegate : NSApplicationDelegate
    {
        private Pipes game;
        public AppDelegate ()
        {
        }
        public override void FinishedLaunching (NSObject notification)
        {
            game = new Pipes ();
            game.Run ();
        }
        public override bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender)
        {
            return true;
        }
    }
}
