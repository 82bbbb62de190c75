// The start: registers the scenes, runs the start-up methods, loads the first scene and runs the
// script commands read from a file named on the command line, or from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = null, file = null;
            int? seed = null;
            Script.RealTime = true;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else if (args[i] == "--fast") Script.RealTime = false;
                else if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
                else file = args[i];
            }
            if (seed is int s) UnityEngine.Random.InitState(s);
            Start(scene);
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null) Script.Run(line);
            return 0;
        }

        /// <summary>Boots the engine as the player would, into the named scene (or build index 0).</summary>
        public static void Start(string scene = null)
        {
            Engine.Reset();
            Scenes.Register();
            Engine.RunStartupMethods(typeof(LogoCtrl).Assembly);
            int index = scene == null ? Scenes.Logo : int.TryParse(scene, out int n) ? n : Engine.SceneIndex(scene);
            Engine.LoadSceneNow(index);
        }
    }
}
