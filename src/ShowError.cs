/*
 * Writes errors to the Unity console when a required component, object or instance is missing,
 * appending the context object's name when one is given. The generic overloads build their
 * messages from type names, and each check runs through Missing.
 */
using UnityEngine;

namespace Railways
{
    public static class ShowError
    {
        public static void ShowComponentNotFoundError<TComponent, TCaller>(TComponent component, TCaller caller, GameObject context = null)
        {
            if (Missing(component))
                LogError($"{typeof(TComponent).Name} not found for {typeof(TCaller).Name}.", context);
        }

        public static void ShowComponentNotFoundError<TComponent>(TComponent component, string message, GameObject context)
        {
            if (Missing(component))
                LogError(message, context);
        }

        /// <summary>
        /// This uses Unity's object truthiness, so a destroyed object raises the error just like
        /// null.
        /// </summary>
        public static void ShowNullReferenceError(Object obj, string message, GameObject context = null)
        {
            if (!obj)
                LogError(message, context);
        }

        public static void ShowInstanceNotFoundError<TInstance, TCaller>(TInstance instance, TCaller caller)
        {
            // The caller is shown through its ToString, not through its type name as in the
            // component overload.
            if (Missing(instance))
                LogError($"No instance of {typeof(TInstance).Name} found (asked by {caller}).", null);
        }

        // Unity null: a destroyed object counts as missing.
        static bool Missing(object value) => value is Object obj ? !obj : value == null;

        static void LogError(string message, GameObject context)
        {
            // The context is tested with Unity truthiness, so a destroyed context falls back to
            // the bare message.
            Debug.LogError(context ? $"{message} ({context.name})" : message);
        }
    }
}
