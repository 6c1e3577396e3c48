// Stand-in for UnityEngine.UIElements.Experimental (Unity 6 API): the namespace is imported by the client but
// nothing in it is used, so it holds one empty type for the using directive to compile.
namespace UnityEngine.UIElements.Experimental
{
    public static class Easing { }
}
