/*
 * Prints the first scene, then plays each input line and prints the result until quitting.
 */
using System;
using UnityEngine;

Game.Start();
Console.Write(Game.Describe());
string line;
while (!Host.quitRequested && (line = Console.ReadLine()) != null)
{
    Game.Play(line);
    Console.Write("> " + line + "\n" + (Host.quitRequested ? "quit\n" : Game.Describe()));
}
