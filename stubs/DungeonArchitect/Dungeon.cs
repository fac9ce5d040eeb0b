// Stand-in for DungeonArchitect.Dungeon: builds a layout from its config and seed, runs the marker emitters and places the themes' props under "DungeonItems".
using System;
using System.Collections.Generic;
using DungeonArchitect.Builders.Grid;
using DungeonArchitect.Graphs;
using UnityEngine;

namespace DungeonArchitect
{
    public class Dungeon : MonoBehaviour
    {
        const string ItemsName = "DungeonItems";

        public List<Graph> dungeonThemes = new List<Graph>();
        [NonSerialized] DungeonModel model;

        public DungeonConfig Config { get { return GetComponent<DungeonConfig>(); } }
        public DungeonModel ActiveModel { get { return model; } }

        public void Build()
        {
            DungeonConfig config = Config;
            // Only grid layouts are built here: other configs log an error, and the builder is
            // always a new GridDungeonBuilder, while DungeonArchitect uses the builder component
            // on the dungeon's object and supports its other layout types.
            if (!(config is GridDungeonConfig))
            {
                Debug.LogError("Dungeon '" + name + "' has no GridDungeonConfig to build from");
                return;
            }
            if (transform.Find(ItemsName) != null) DestroyDungeon();

            var random = new System.Random((int)config.Seed);
            DungeonBuilder builder = new GridDungeonBuilder();
            builder.BuildLayout(config, random);
            builder.EmitBuilderMarkers();
            foreach (DungeonMarkerEmitter emitter in GetComponents<DungeonMarkerEmitter>())
                if (emitter.enabled) emitter.EmitMarkers(builder);
            model = builder.Model;

            Transform items = new GameObject(ItemsName).transform;
            items.SetParent(transform, false);
            foreach (PropSocket socket in builder.PropSockets) Place(socket, items, random);

            foreach (DungeonEventListener listener in GetComponents<DungeonEventListener>())
                if (listener.enabled) listener.OnPostDungeonBuild(this, model);
        }

        public void DestroyDungeon()
        {
            Transform items = transform.Find(ItemsName);
            if (items != null) DestroyImmediate(items.gameObject);
            model = null;
            foreach (DungeonEventListener listener in GetComponents<DungeonEventListener>())
                if (listener.enabled) listener.OnDungeonDestroyed(this);
        }

        void Place(PropSocket socket, Transform items, System.Random random)
        {
            foreach (Graph theme in dungeonThemes)
            {
                if (theme == null) continue;
                foreach (ThemeProp prop in theme.props)
                {
                    if (prop.marker != socket.SocketType || prop.template == null || random.NextDouble() >= prop.probability) continue;
                    Vector3 position = Vector3.zero, scale = Vector3.one;
                    Quaternion rotation = Quaternion.identity;
                    if (prop.transformRule != null)
                        prop.transformRule.GetTransform(socket, model, prop.offset, random, out position, out rotation, out scale);
                    Matrix4x4 m = socket.Transform * Matrix4x4.TRS(position, rotation, scale) * prop.offset;
                    Transform t = Instantiate(prop.template, items).transform;
                    var right = new Vector3(m.m00, m.m10, m.m20);
                    var up = new Vector3(m.m01, m.m11, m.m21);
                    var forward = new Vector3(m.m02, m.m12, m.m22);
                    t.localPosition = new Vector3(m.m03, m.m13, m.m23);
                    t.localRotation = Quaternion.LookRotation(forward, up);
                    t.localScale = new Vector3(right.magnitude, up.magnitude, forward.magnitude);
                    if (prop.consumeOnAttach) return;
                }
            }
        }
    }
}
