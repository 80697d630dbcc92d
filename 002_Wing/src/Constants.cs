/// <summary>
/// Static settings: service base address, app key and secret, and member cache key.
/// </summary>
public class Constants
{
    public static string API_BASE_URL = "https://ar-service.service-host.example";
    public static string APP_KEY = "YOUR_APP_KEY";
    public static string APP_SECRET = "YOUR_APP_SECRET";
    public static string KEY_MEMBER = "key_member_info";
}
