/*
 * Holds the inspector-assigned UIDocument reference used by the Bootstrap component.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.App
{
    public sealed partial class Bootstrap
    {
        [SerializeField] private UIDocument uiDocument;
    }
}
