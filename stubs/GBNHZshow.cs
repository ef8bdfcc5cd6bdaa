// Stand-in for the ad service: it shows no ad, it only prints where one would be shown.
using System;

public class GBNHZshow {
	public static GBNHZshow Instance = new GBNHZshow();

	public void Show(string place)
	{
		Console.WriteLine("ad at " + place);
	}
}
