/*
 * Stand-in for MonoMac (Cocoa on macOS), which no Linux machine has. It gives only what
 * Program.Main calls: Init and SharedApplication, a delegate, and Main(args), which hands the
 * start to the delegate's FinishedLaunching and returns when that returns (when the game ends).
 */
using System;

namespace MonoMac.Foundation
{
	public class NSObject
	{
	}

	public class NSAutoreleasePool : NSObject, IDisposable
	{
		public void Dispose ()
		{
		}
	}
}

namespace MonoMac.AppKit
{
	using MonoMac.Foundation;

	public class NSApplicationDelegate : NSObject
	{
		public virtual void FinishedLaunching (NSObject notification)
		{
		}

		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender)
		{
			return false;
		}
	}

	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; private set; }

		public NSApplicationDelegate Delegate { get; set; }

		public static void Init ()
		{
			if (SharedApplication == null)
				SharedApplication = new NSApplication ();
		}

		public static void Main (string[] args)
		{
			SharedApplication.Delegate.FinishedLaunching (new NSObject ());
		}
	}
}
