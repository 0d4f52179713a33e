/*
 * Adds Clear to StringBuilder by setting Length to zero, which keeps the allocated buffer.
 */
using Navigation;
using UnityEngine;

public static class ExtensionMethods
{
    public static void Clear(this System.Text.StringBuilder StringBuilder)
    {
        StringBuilder.Length = 0;
    }
}
