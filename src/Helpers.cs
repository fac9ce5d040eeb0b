/*
 * Static helpers for shuffling lists, measuring signed 2D angles, converting Unix timestamps,
 * building zero-padded time and countdown strings, rotating points about a pivot, and reading the
 * Android API level. Shuffling draws from one shared System.Random, and the formatters reuse
 * cached placeholder and digit strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Helpers {

	private static System.Random rng = new System.Random ();

	/// <summary>
	/// Fisher–Yates shuffle in place: n walks down from the end, and each slot n is swapped with a
	/// random index in [0, n]. Lists with zero or one item are left unchanged.
	/// </summary>
	public static void ShuffleList<T>(this List<T> list){
		int n = list.Count;
		while (n > 1) {
			n--;
			int k = rng.Next (n + 1);
			T value = list [k];
			list [k] = list [n];
			list [n] = value;
		}
	}

	public static float GetAngle(Vector2 v1, Vector2 v2) {
		// The sign of the 2D cross product gives the direction, so the unsigned 0–180 angle
		// becomes a value in -180..180. Mathf.Sign returns 1 for zero, so collinear vectors give a
		// positive result.
		float sign = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
		return Vector2.Angle(v1, v2) * sign;
	}

	public static DateTime UnixTimeStampToDateTime( double unixTimeStamp )
	{
		// Unix timestamp is seconds past epoch
		DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0, System.DateTimeKind.Utc);
		dtDateTime = dtDateTime.AddSeconds( unixTimeStamp );
		return dtDateTime;
	}

	public static WaitForSeconds waitOneSecond = new WaitForSeconds(1);

	private static string milliTime = "--'--\"---";
	private static string normalTime = "--'--";
	private static string zero = "0";
	public static string TimeString(float t, bool showMilli = false)
	{

		// Exactly zero is shown as dashes instead of digits.
		if (t==0) {
			if (showMilli) {
				return milliTime;
			} else {
				return normalTime;
			}
		} else {
			string gTimer = string.Empty;
			int minutes = Mathf.FloorToInt(t/60f);
			int seconds = Mathf.FloorToInt(t-minutes*60);
			// Example: t = 75.25 gives minutes 1, seconds 15 and milliseconds 250, so the result
			// is 01'15"250 with showMilli, or 01'15 without it.
			int milliseconds = Mathf.FloorToInt((t-Mathf.FloorToInt(t))*1000);

			string minString = (minutes>=10)? minutes.ToString():"0"+minutes.ToString();
			string secString = (seconds>=10)? seconds.ToString():"0"+seconds.ToString();

			if (showMilli) {
				string milliString = string.Empty;
				if(milliseconds<10){milliString = zero+zero+milliseconds.ToString();}
				else if(milliseconds<100){milliString=zero+milliseconds.ToString();}
				else{milliString=milliseconds.ToString();}
				gTimer = minString+"\'"+secString+'\"';
				gTimer = gTimer + milliString;
			} else {
				gTimer = minString+"\'"+secString;
			}
			return gTimer;
		}
	}

	public static string AddZeroToInt(int val){
		// Only values whose magnitude is below 10 get a leading zero, so 7 becomes "07" and 12
		// stays "12".
		string txt = (Math.Abs(val)>=10)? val.ToString():zero+val.ToString();
		return txt;
	}

	public static string AddZeroToInt(float val){
		string txt = (Math.Abs(val)>=10)? val.ToString():zero+val.ToString();
		return txt;
	}

	public static string CountDownString(DateTime currentTime, DateTime timeToReach, bool showHours){
		//Compare
		if(DateTime.Compare(timeToReach,currentTime)>0){ 
			string timeStr = string.Empty; 
			TimeSpan t = timeToReach.Subtract(currentTime);
			// TotalHours folds whole days into the hour field, while minutes and seconds are
			// component values. Example: 1 day 2h 3m 4s gives "26:03:04", or "03:04" without
			// hours.
			if(showHours) timeStr += AddZeroToInt((int)t.TotalHours)+":";
			timeStr += AddZeroToInt(t.Minutes)+":"+AddZeroToInt(t.Seconds);
			return timeStr;
		} else{
			return string.Empty;
		}
	}


	public static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
	{
		// The point is moved into pivot-relative space, rotated, and then shifted back.
		return angle * (point - pivot) + pivot;
	}
	public static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Vector3 angle)
	{
		return Quaternion.Euler(angle) * (point - pivot) + pivot;
	}

	public static int AndroidApiVersion(){
		string opV = SystemInfo.operatingSystem;
		if (opV.Contains ("Android OS") && opV.Contains ("API-")) {
			// Takes the text after "API-" up to the next space. If it does not parse, TryParse
			// leaves apiLevel at 0.
			var apiText = opV.Substring (opV.IndexOf ("API-") + 4).Split (' ') [0];
			int apiLevel = 0;
			int.TryParse (apiText, out apiLevel);
			Debug.Log ("Android version : " + apiLevel);
			return apiLevel;
		} else {
			return 0;
		}



	}
}
