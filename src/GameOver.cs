/*
 * Runs the end-of-game sequence once the shared game-over flag is set. For three seconds it grows
 * the black hole and its red overlay together while raising the camera bloom settings, then starts
 * a coroutine that types out a death message, time survived and hop count one character at a time.
 * After that it waits for any key and reloads the world scene.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour {

	private GameOverState gameOverState;
	private bool waiting;
    private float timer;
    private float blackHoleScale;

    public GameObject RedStuff;

	/// <summary>
	/// Indexed directly by digit, so only values 0 to 9 have words here.
	/// </summary>
	private string[] numberToWord = new string[10]
		{
			"zero", "one", "two", "three", "four", "five",
			"six", "seven", "eight", "nine"
		};
 

	void Start () {

        // Seconds the growth phase lasts before the text starts.
        timer = 3;
        gameOverState = GetComponent<GameOverState>();
		waiting = false;
        blackHoleScale = gameObject.transform.lossyScale.x;
	}

	void Update () {

		if ( gameOverState.isGameOver ) {
			if ( waiting ) {
				if ( Input.anyKeyDown ) {
					Application.LoadLevel("Scene_1_World");
				}
			}
            else {
                // Growth compounds per frame, so at 60 frames a second each frame multiplies by
                // about 1.004, roughly 1.28 times per second and about 2.1 times over the
                // three-second phase.
                blackHoleScale *= (Time.deltaTime * 0.25f) + 1;
                timer -= Time.deltaTime;

                RedStuff.transform.localScale = new Vector3( blackHoleScale, blackHoleScale, blackHoleScale );
                transform.localScale = new Vector3( blackHoleScale, blackHoleScale, blackHoleScale );

                Camera.main.GetComponent<BloomAndLensFlares>().bloomIntensity += Time.deltaTime * 10;
                Camera.main.GetComponent<BloomAndLensFlares>().sepBlurSpread += Time.deltaTime * 10;
                Camera.main.GetComponent<BloomAndLensFlares>().blurWidth += Time.deltaTime * 10;


                // Setting waiting stops the growth branch, so the coroutine is started only once.
                if ( timer <= 0 ) {
                    StartCoroutine( "DrawDeathText" );
                    waiting = true;
                }
			}
		}
	}



	IEnumerator DrawDeathText () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		PlayerController _pController = player.GetComponent<PlayerController>();

        // With one hop the text reads "not a single"; otherwise one hop is taken off, and that
        // reduced count also drives the plural on the horizons line, so 3 gives "two new
        // horizons".
        int hopCount = _pController.hopCount;
		string strHopCount = string.Empty;
		if (hopCount == 1) {
			strHopCount = "not a single";
		}
		else {
            hopCount -= 1;

			strHopCount = getNumberToWord(hopCount);
		}
		// The cast happens before the integer division, so 125.7 seconds becomes 125, giving two
		// minutes and five seconds.
		int elapsedMins = (int)(Time.time - _pController.startTime) / 60;
		int elapsedSecs = (int)(Time.time - _pController.startTime) % 60;

		string strElapsedMins = string.Empty;
		string strElapsedSecs = getNumberToWord(elapsedSecs) + " second" + (elapsedSecs != 1 ? "s" : string.Empty);
		if (elapsedMins > 0) {
			strElapsedMins = getNumberToWord(elapsedMins) + " minute" + (elapsedMins > 1 ? "s" : string.Empty) + ", ";
		} 
		GUIText _guiText = GameObject.Find("GUI Text").GetComponent<GUIText>();
		_guiText.text = string.Empty;	

        string msg;
		// More than 2000 units from the origin picks the drifting-away ending, compared squared to
		// avoid a square root.
		if ( player.transform.position.sqrMagnitude > Mathf.Pow( 2000, 2 ) ) {
            msg = "in the lonely void, silence sings you to sleep";
        }
        else {
            msg = "in the end, none of us can escape our fate";
        }

		// Each character is appended with a short wait to get a typewriter effect.
		for (int i = 0; i < msg.Length; i ++) {
			_guiText.text += msg.ToCharArray()[i];
			yield return new WaitForSeconds( 0.05f );
		}		
		yield return new WaitForSeconds( 2.2f );

		msg = "\n\n\nyou lived for " + strElapsedMins + strElapsedSecs;
		for (int i = 0; i < msg.Length; i ++) {
			_guiText.text += msg.ToCharArray()[i];
			yield return new WaitForSeconds( 0.02f );
		}
		yield return new WaitForSeconds( 1.1f );
		
		msg = "\nyou saw " + strHopCount + " new horizon" + (hopCount > 1 ? "s" : string.Empty);
		for (int i = 0; i < msg.Length; i ++) {
			_guiText.text += msg.ToCharArray()[i];
			yield return new WaitForSeconds( 0.02f );
		}
		yield return new WaitForSeconds( 2 );

		
		msg = "\n\n\npress a button";
		for (int i = 0; i < msg.Length; i ++) {
			_guiText.text += msg.ToCharArray()[i];
			yield return new WaitForSeconds( 0.018f );
		}

		yield return new WaitForSeconds( 0.5f );
		msg = " to live again";

		for (int i = 0; i < msg.Length; i ++) {
			_guiText.text += msg.ToCharArray()[i];
			yield return new WaitForSeconds( 0.018f );
		}

	}

	/// <summary>
	/// Values from -9 to 9 become words, with "negative " in front below zero. For magnitudes of 10
	/// or more the prefix is overwritten by the plain digits, so 42 gives "42" and -3 gives
	/// "negative three".
	/// </summary>
	private string getNumberToWord(int number) {
		string str = string.Empty;
		if (number < 0) {
			str = "negative ";
		}
		if (Mathf.Abs(number) < 10) {
			str += numberToWord[Mathf.Abs(number)];
		}
		else {
			str = number.ToString();
		}
		return str;
	}
}
