// What an announcement does when acted on; each kind (periodic challenge, reward, offer...) is a subclass with its own fields.
using System;

[Serializable]
public class ActionData
{
}
