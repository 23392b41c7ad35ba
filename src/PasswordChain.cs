/*
 * Exposes one static, writable string shared across the program as a code.
 */
using UnityEngine;

public static class PasswordChain
{
    public static string LocalCode = "123456";
}
