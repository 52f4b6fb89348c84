// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.HighLevel.GameEngine2D): a node tree and a
// main loop at 1/60 s driven by a touch script; nothing is rendered, "dump" prints the running scene as
// it would be drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
    public class Node
    {
        internal Node parent;
        internal readonly List<Node> children = new List<Node>();
        internal int order;
        internal bool scheduled;

        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; } = new Vector2(1, 1);
        public float Angle { get; set; }

        public void AddChild(Node child)
        {
            AddChild(child, 0);
        }

        // children stay in z order, ties in insertion order
        public void AddChild(Node child, int order)
        {
            if (child.parent != null)
                child.parent.RemoveChild(child, false);
            child.order = order;
            int i = children.Count;
            while (i > 0 && children[i - 1].order > order)
                i--;
            children.Insert(i, child);
            child.parent = this;
        }

        public void RemoveChild(Node child, bool doCleanup)
        {
            if (child != null && child.parent == this)
            {
                children.Remove(child);
                child.parent = null;
            }
        }

        public void ScheduleUpdate(int priority)
        {
            scheduled = true;
        }

        public virtual void Update(float dt)
        {
        }
    }

    public class Camera2D
    {
        internal float width = 960;
        internal Vector2 bottomLeft;

        public void SetViewFromWidthAndBottomLeft(float width, Vector2 bottomLeft)
        {
            this.width = width;
            this.bottomLeft = bottomLeft;
        }
    }

    public class Scene : Node
    {
        public Camera2D Camera2D { get; } = new Camera2D();
    }

    public class SpriteBase : Node
    {
        public Vector4 Color = new Vector4(1, 1, 1, 1);
        public TRS Quad;
        public bool FlipU;
        public bool FlipV;

        public TextureInfo TextureInfo { get; set; }

        public void CenterSprite()
        {
            Quad.T = new Vector2(-Quad.S.X / 2, -Quad.S.Y / 2);
        }
    }

    public class SpriteUV : SpriteBase
    {
        public TRS UV;
    }

    public class SpriteTile : SpriteBase
    {
        public Vector2i TileIndex2D;
    }

    public class Director
    {
        private const float FrameTime = 1f / 60f;
        private static TraceListener console;
        private Scene scene;

        public static Director Instance { get; private set; }

        /// <summary>
        /// The capacities and the graphics context are ignored here, whereas the SDK director uses
        /// them to set up its sprite and draw-helper buffers and its renderer. This stub only swaps
        /// in a fresh console trace listener.
        /// </summary>
        public static void Initialize(uint spritesCapacity, uint drawHelpersCapacity, GraphicsContext context)
        {
            Instance = new Director();
            if (console != null)
                Trace.Listeners.Remove(console);
            console = new ConsoleTraceListener();
            Trace.Listeners.Add(console);
        }

        /// <summary>
        /// With manualLoop false, the SDK runs its own rendered main loop. This stub instead plays
        /// the touch script from standard input, draws nothing, and ends the process when the
        /// script ends.
        /// </summary>
        public void RunWithScene(Scene scene, bool manualLoop)
        {
            ReplaceScene(scene);
            if (manualLoop)
                return;
            Run(Console.In);
            // the script is over: the system closes the app a moment later (the frames took no real time, and a
            // save may still be being written on another thread)
            Thread.Sleep(200);
            Environment.Exit(0);
        }

        public void ReplaceScene(Scene scene)
        {
            this.scene = scene;
            Console.WriteLine("scene: " + scene.GetType().FullName);
        }

        // Runs the frames that the touch script asks for, then returns at its end.
        private void Run(TextReader script)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            string line;
            while ((line = script.ReadLine()) != null)
            {
                int hash = line.IndexOf('#');
                string[] a = (hash < 0 ? line : line.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0)
                    continue;
                float[] n = new float[a.Length - 1];
                for (int i = 1; i < a.Length; i++)
                    n[i - 1] = float.Parse(a[i], c);
                switch (a[0])
                {
                    case "tap":
                        Frame(true, n[0], n[1]);
                        Frame(true, n[0], n[1]);
                        Frame(false, 0, 0);
                        break;
                    case "drag":
                        for (int i = 0; i <= 10; i++)
                            Frame(true, n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10);
                        Frame(false, 0, 0);
                        break;
                    case "wait":
                        for (int i = (int)Math.Round(n[0] * 60); i > 0; i--)
                            Frame(false, 0, 0);
                        break;
                    case "dump":
                        Dump(scene, 0, new Vector2(0, 0), new Vector2(1, 1));
                        break;
                    default:
                        Console.Error.WriteLine("unknown command: " + line);
                        break;
                }
            }
        }

        private void Frame(bool pressed, float x, float y)
        {
            Touch.SetFrame(pressed, x, y);
            List<Node> scheduled = new List<Node>();
            Collect(scene, scheduled);
            foreach (Node node in scheduled)
            {
                Node root = node;
                while (root.parent != null)
                    root = root.parent;
                if (root == scene)
                    node.Update(FrameTime);
            }
            // a frame takes a little real time, so that the app's own threads (the save) go on meanwhile
            Thread.Sleep(1);
        }

        private static void Collect(Node node, List<Node> scheduled)
        {
            if (node.scheduled)
                scheduled.Add(node);
            foreach (Node child in node.children)
                Collect(child, scheduled);
        }

        // world point = offset + scale * local point, rotation ignored
        private void Dump(Node node, int depth, Vector2 offset, Vector2 scale)
        {
            offset = new Vector2(offset.X + scale.X * node.Position.X, offset.Y + scale.Y * node.Position.Y);
            scale = new Vector2(scale.X * node.Scale.X, scale.Y * node.Scale.Y);
            string text = new string(' ', depth * 2) + node.GetType().Name;
            SpriteBase sprite = node as SpriteBase;
            if (sprite != null)
            {
                Texture2D tex = sprite.TextureInfo == null ? null : sprite.TextureInfo.Texture;
                float k = 960f / scene.Camera2D.width;
                float x1 = (offset.X + scale.X * sprite.Quad.T.X - scene.Camera2D.bottomLeft.X) * k;
                float x2 = x1 + scale.X * sprite.Quad.S.X * k;
                float y1 = 544 - (offset.Y + scale.Y * sprite.Quad.T.Y - scene.Camera2D.bottomLeft.Y) * k;
                float y2 = y1 - scale.Y * sprite.Quad.S.Y * k;
                text += string.Format(CultureInfo.InvariantCulture, " {0} {1:0},{2:0} {3:0}x{4:0} A={5:0.##}",
                    tex == null ? "none" : tex.Source, Math.Min(x1, x2), Math.Min(y1, y2),
                    Math.Abs(x2 - x1), Math.Abs(y2 - y1), sprite.Color.A);
            }
            Console.WriteLine(text);
            foreach (Node child in node.children)
                Dump(child, depth + 1, offset, scale);
        }
    }
}
