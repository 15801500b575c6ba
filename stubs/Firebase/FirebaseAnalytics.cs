// Stands in for Firebase Analytics (Firebase.Analytics): nothing is sent, each event is printed.
using System;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name)
		{
			Console.WriteLine("analytics: " + name);
		}
	}
}
