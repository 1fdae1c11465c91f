using System;

namespace AvtoService
{
	internal static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		private static void Main() 
		{
			// Starts the app with the main form as its message loop.
			System.Windows.Forms.Application.Run(new MainFrm());
		}
	}
}
