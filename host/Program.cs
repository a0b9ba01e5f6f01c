using System;
using System.Collections;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays Scene_1_World in real time at 30 frames a second. Each line on standard input is one press
/// in the next frame: "Jump", "Toggle Music", "Fullscreen", or any other line as a plain key. Prints
/// a status line once a second and the GUI Text whenever it changes.
/// </summary>
public static class Program {

    const int FramesPerSecond = 30;

    public static void Main() {
        var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
        new Thread( () => { for ( string line; ( line = Console.ReadLine() ) != null; ) lines.Enqueue( line.Trim() ); } ) { IsBackground = true }.Start();

        Scene_1_World.Load();
        string shownText = "";
        for ( int frame = 1; ; frame++ ) {
            while ( lines.TryDequeue( out string press ) ) Input.Press( press );
            Engine.Step( 1f / FramesPerSecond );

            string text = GameObject.Find( "GUI Text" ).GetComponent<GUIText>().text;
            if ( text != shownText ) Console.WriteLine( "GUI Text: " + text.Replace( "\n", " / " ) );
            shownText = text;
            if ( frame % FramesPerSecond == 0 ) Console.WriteLine( Status() );
            Thread.Sleep( 1000 / FramesPerSecond );
        }
    }

    static string Status() {
        GameObject blackHole = GameObject.Find( "BlackHole" );
        GameObject player = GameObject.FindGameObjectWithTag( "Player" );
        ArrayList rings = blackHole.GetComponent<Globals>().orbitRings;
        int planets = rings.Cast<OrbitRing>().Sum( ring => ring.planets.Cast<GameObject>().Count( p => p != null ) );
        return $"t={Time.time:F0}s player={player.transform.position} hops={player.GetComponent<PlayerController>().hopCount}"
            + $" rings={rings.Count} planets={planets} music={Camera.main.GetComponent<AudioSource>().volume:F2}"
            + $" fullscreen={Screen.fullScreen} gameover={blackHole.GetComponent<GameOverState>().isGameOver}";
    }
}
