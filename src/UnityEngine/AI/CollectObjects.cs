/*
 * Declares three named choices, All, Volume and Children, within UnityEngine.AI.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}
