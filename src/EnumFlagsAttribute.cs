/*
 * Inspector attribute for enum fields carrying an optional label and layout kind. Constructors
 * that omit either leave it null or none.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute {
    public string enumName;

    public enum EnumFlagType { none, horizontal, vertical, flags }

    public EnumFlagType typeEnum;

    public EnumFlagsAttribute () { }

    public EnumFlagsAttribute (string name) { enumName = name; }

    public EnumFlagsAttribute (EnumFlagType _type) { typeEnum = _type; }

    public EnumFlagsAttribute (string name, EnumFlagType _type) {
        enumName = name;
        typeEnum = _type;
    }
}
