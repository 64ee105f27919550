/*
 * Editor asset holding a list of named setting entries, each pairing a GameObject with a type
 * stored by its full name so it survives Unity serialization; ClassType converts between that
 * string and a System.Type.
 */
using System;
using UnityEngine;

namespace Railways.EditorScripts.EditableSettingsClasses
{

    [CreateAssetMenu(fileName = "Editable_Setting_File", menuName = "Editable Settings File", order = 3)]
    public class EditableSettingsFile : ScriptableObject
    {
        public SettingsType[] Settings = new SettingsType[0];
    }

    [Serializable]
    public struct SettingsType
    {
        public string name;
        public GameObject gameObject;
        [SerializeField]
        public string classTypeFullName;

        public Type ClassType
        {
            get
            {
                // A null or empty name yields null, and Type.GetType also returns null when the
                // name does not resolve.
                if (classTypeFullName == "" || classTypeFullName == null) return null;
                return Type.GetType(classTypeFullName);
            }
            set
            {
                classTypeFullName = value != null ? value.FullName : "";
            }
        }

        public string GetName()
        {
            if (name == "" || name == null)
                return "Unnamed";
            return name;
        }
    }
}
