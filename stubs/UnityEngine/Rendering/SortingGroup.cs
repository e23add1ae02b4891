// Stand-in for UnityEngine.Rendering.SortingGroup: inert, holds its sorting values; own code written from the game's calls.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
    }
}
