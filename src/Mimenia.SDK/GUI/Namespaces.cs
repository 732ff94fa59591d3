// Namespaces that the banner router imports and that hold nothing it uses.
namespace Mimenia.SDK.Notifies
{
}

namespace Mimenia.SDK.PushNotification
{
}

namespace Mimenia.SDK.Analytics
{
}
