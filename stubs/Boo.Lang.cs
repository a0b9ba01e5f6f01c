// Stand-in for the Boo runtime (Boo.Lang), which no registry serves: the one call that
// scripts converted from UnityScript make.
using System;

namespace Boo.Lang.Runtime {
    public static class RuntimeServices {
        public static object Coerce( object value, Type toType ) {
            return toType.IsInstanceOfType( value ) ? value : Convert.ChangeType( value, toType );
        }
    }
}
