// Stand-in for the AppMetrica analytics service, not the service: writes each reported event.
public class AppMetrica
{
	public static AppMetrica Instance { get; } = new AppMetrica();

	public void ReportEvent(string message) => System.Console.WriteLine("analytics: " + message);
}
