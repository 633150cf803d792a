/*
 * Base for components that lazily load their messages, attributes and fixed properties. Messages
 * come from Messages.instance through messageSearchPath and are cached per name. The attributes
 * and properties getters both go through DoInitProperties, which finds the sibling
 * AttributeManager, fills the property dictionary from Properties.instance under propertyKey, and
 * then calls the InitProperties hook that subclasses override.
 */
using C5;

using System;
using System.Collections.Generic;

using UnityEngine;


[RequireComponent (typeof (AttributeManager))]
public abstract class AttributedBehaviour : MonoBehaviour {
    public string[] messageSearchPath;

    /// <summary>
    /// Each message is fetched once per name; later changes to messageSearchPath don't affect names
    /// already cached.
    /// </summary>
    private Dictionary<string, string> s_msgs = new Dictionary<string, string>();
    public string GetMsg(string name) {
        if (!s_msgs.ContainsKey(name))
            s_msgs[name] = Messages.instance.Get(name, messageSearchPath);
        return s_msgs[name];
    }

    public string propertyKey;

    protected Transform t_cache;
    public new Transform transform {
        get {
            // Unity's overloaded equality reports a destroyed component as null, so after
            // destruction the cache stays unset and null is returned.
            if (t_cache == null && this != null) t_cache = gameObject.transform;
            return t_cache;
        }
    }

    private AttributeManager s_attrs;
    public Attributes attributes
    {
        get {
            if (this == null) return null;
            if (s_attrs == null) {
                DoInitProperties();
            }
            return s_attrs.attributes;
        }
    }

    private Dictionary<Property, System.Object> s_props;
    public Dictionary<Property, System.Object> properties {
        get {
            if (this == null) return null;
            if (s_props == null) {
                DoInitProperties();
            }
            return s_props;
        }
    }

    private void DoInitProperties() {
        if (s_attrs == null) {
            s_attrs = (AttributeManager)(GetComponent(typeof(AttributeManager)));
            if (s_attrs == null) {
                Debug.Log(name + ": Couldn't get an AttributeManager.  This is almost certainly bad.");
                return;
            }
        }
        if (s_props == null) {
            // Assigned before the writes below, which go through the properties getter; a null
            // s_props there would call back into this method.
            s_props = new Dictionary<Property, System.Object>();
            properties [Property.Level]                  = Properties.instance.Get(propertyKey + ".Level", 0);
            properties [Property.DamageType]             = Properties.instance.Get<Damage>(propertyKey + ".DamageType", Damage.Physical);
            properties [Property.ProjectileInflictsDamage]
                                                         = Properties.instance.Get(propertyKey + ".ProjectileInflictsDamage", false);
            properties [Property.LockTargets]            = Properties.instance.Get(propertyKey + ".LockTargets", true);
            properties [Property.ProhibitedEnchantmentClass]
                                                         = Properties.instance.Get(propertyKey + ".ProhibitedEnchantmentClass", "");
            properties [Property.IsDummy]                = Properties.instance.Get(propertyKey + ".IsDummy", false);
            properties [Property.IsScorable]             = Properties.instance.Get(propertyKey + ".IsScorable", false);
            properties [Property.IsImmortal]             = Properties.instance.Get(propertyKey + ".IsImmortal", false);
            properties [Property.IsFlag]                 = Properties.instance.Get(propertyKey + ".IsFlag", false);
            properties [Property.IconSet]                = Properties.instance.Get(propertyKey + ".IconSet", "");
            // Read without propertyKey, so every object gets the same value.
            properties [Property.Version]                = Properties.instance.Get("Version", "");
        }
        // Only reached with both s_attrs and s_props set, so an override can use attributes and
        // properties without re-entering this method.
        InitProperties();
    }

    protected virtual void InitProperties() { }

}
