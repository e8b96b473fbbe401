using System;

namespace EnumFlagsTest {
    [Flags]
    public enum AnimalType {
        Cat = 1,
        Fish = 2
    }
}
