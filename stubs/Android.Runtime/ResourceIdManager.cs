// Stand-in for the Android runtime that the generated Resource*.Designer.cs files call.
// Off Android there are no resource ids to update.
namespace Android.Runtime;

public static class ResourceIdManager
{
    public static void UpdateIdValues()
    {
    }
}
