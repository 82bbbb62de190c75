/*
 * Menu scene controller that adds nothing to the SceneController it extends.
 */
using UnityEngine;
using SagoNavigation;

namespace Town
{
    namespace Menu
    {
        public class MenuSceneController : SceneController { }
    }
}
