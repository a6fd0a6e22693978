/*
 * Holds the static verses used by the nag screen, which shows one picked by Random.Range across
 * the whole array.
 */
using UnityEngine;

public class Poems : MonoBehaviour
{
	/// <summary>
	/// Each entry is a verbatim string literal, so its line breaks appear on the label exactly as
	/// written. The array must keep at least one entry, because Random.Range(0, 0) returns 0 and
	/// indexing an empty array throws. Since selection is by random index, entries can be added or
	/// reordered freely.
	/// </summary>
	public static string[] poems =
	{
		// Original poems
		@"Don't be reticent.
Don't be rude.
Isn't it time
You purchased Snood?",
		
		@"Snoods on the left side
Snoods on the right
Purchase Snood
And do what's right!",
		
		@"Be a friend,
Be a dude,
Be responsible --
Purchase Snood!",
		
		@"Don't need water,
Don't need food,
Don't need shelter,
But give me Snood!",
		
		@"I play early,
I play late.
I purchased Snood,
And I feel great!",
		
		@"The kids need clothes,
The kids need food,
The car needs gas --
Please purchase Snood!",
		
		@"Supporting shareware
Helps your mood!
Don't delay!
Purchase Snood!",
		
		@"Cats have hairballs,
Dogs have fleas.
We are broke,
So purchase please!",
		
		@"Momma always tol' me
To do what's right,
So I'm purchasin'
My Snood tonight!",
		
		@"Carrots are orange
And apples are fruity.
Purchase now!It's your civic duty.",
		
		@"Roses are red,
And violets are blue.
Purchase now,
And to Snood be true.",
		
		@"These poems are bad,
And getting worse.
Purchase now
To stop the verse.",
		
		@"Cats like fish,
And roosters like hens.
Purchase now,
And tell your friends!",
		
		@"A wise man said,
Snood lets you try it,
And if you like it,
You should buy it!",
		
		@"Late at night
The screen glows.
Snoods fly swiftly
To waiting rows.",
		
		@"It is hard,
And it ain't pretty.
I can't get past
That Hexagon City.",
		
		@"I launch my Snoods
Both near and far.
I purchased, too,
So I'm a star!",
		
		@"I can play Custom,
I can use the Aimer.
I paid for my Snood;
I'm a Hall-of-Famer!",
		
		@"I played so much
My finger did bust.
I registered it
Like I must.",
		
		@"You know your games,
You aren't a fool,
You paid for Snood,
So you are cool!",
		
		@"I squeeze my shots
In spaces tight.
I registered Snood
To do what's right.",
		
		@"How many goats
Could we bring up
In our condo?
Please help us",
	};
}
