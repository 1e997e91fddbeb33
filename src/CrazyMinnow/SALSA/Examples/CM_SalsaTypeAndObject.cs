/*
 * Pairs a GameObject with an enum telling whether it uses 2D or 3D SALSA.
 */
using UnityEngine;

namespace CrazyMinnow.SALSA.Examples
{
    public class CM_SalsaTypeAndObject
    {
        public GameObject salsaGameObject;
        public SalsaTypeOf salsaType;

        public enum SalsaTypeOf
        {
            Salsa2D,
            Salsa3D
        }
    }
}
