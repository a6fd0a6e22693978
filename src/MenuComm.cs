/*
 * Holds a static seed and a usage flag; Reset puts them back to 1 and false.
 */
using UnityEngine;

    public class MenuComm
    {
        public static void Reset()
        {
            seed = 1;
            used = false;
        }

        public static bool used = false;

        public static uint seed = 1;
    }
