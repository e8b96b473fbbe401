/*
 * HasFlag reports whether every bit of flag is set in self, and throws when the two enums differ
 * in type.
 */
using System;

public static class EnumExtensions {
    public static bool HasFlag (this Enum self, Enum flag) {
        if (self.GetType () != flag.GetType ())
            throw new ArgumentException ("HasFlag : Flag is not of the type of Enum");

        var selfBits = Convert.ToUInt64 (self);
        var flagBits = Convert.ToUInt64 (flag);

        return (selfBits & flagBits) == flagBits;
    }
}
