using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = System.Object;

public class BaseMonoBehaviour : MonoBehaviour {
    /// <summary>
    /// Empties every list and dictionary field and nulls every non-primitive field, so the
    /// destroyed component keeps no references. GetFields does not return private fields declared
    /// on base classes.
    /// </summary>
    void OnDestroy() {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance
                    | BindingFlags.Public; // attempting to get all fields

        var fields = GetType().GetFields(flags);

        foreach (var fld in fields) {
            var type = fld.FieldType;

            if (typeof(IList).IsAssignableFrom(type)) {
                var list = fld.GetValue(this) as IList;

                if (list != null) {
                    list.Clear();
                }
            }

            if (typeof(IDictionary).IsAssignableFrom(type)) {
                var dict = fld.GetValue(this) as IDictionary;

                if (dict != null) {
                    dict.Clear();
                }
            }

            if (!type.IsPrimitive) {
                fld.SetValue(this, null);
            }
        }
    }
}
