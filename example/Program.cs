/*
 * Runs a text console over one Scene: each input line is matched on its first word to a scene
 * action, then one frame runs and a status line is printed. A line that matches no case, or whose
 * guard fails, prints the command list and skips the frame. Reading stops when the input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Reads the player's commands, one a line; after each, runs a frame and prints the game's state.
Scene scene=new Scene();
string line;
while((line=Console.ReadLine())!=null)
{
    // The limit of two parts keeps a multi-word argument whole, so "buy War Flag" gives ["buy",
    // "War Flag"].
    string[] words=line.Trim().Split(' ',2);
    // For a one-word line, Last() is the command itself, so "wait" alone fails to parse and falls
    // to the command list; "wait 1.5" gives 1.5 with either decimal convention of the machine.
    bool isNumber=float.TryParse(words.Last(),CultureInfo.InvariantCulture,out float number);
    switch(words[0])
    {
        case "wait" when isNumber:
            scene.Wait(number);
            break;
        case "kill":
            scene.Kill();
            break;
        // The purchase happens inside the guard, so a false result means nothing was clicked and
        // the line falls to default.
        case "buy" when scene.Buy(words.Last()):
            break;
        case "next" when scene.shop.gameObject.activeSelf:
            scene.game.EndBrake();
            break;
        case "pause":
            scene.pause.TogglePause();
            break;
        case "health" when isNumber:
            scene.healthBar.fillAmount=number;
            break;
        default:
            Console.WriteLine("commands: wait SECONDS, kill, pause, health FILL, and while the shop is open: buy UPGRADE, next");
            continue;
    }
    scene.Frame();
    GameController game=scene.game;
    // The checks run in order: pause first, then break, then countdown, so a paused break reports
    // "paused".
    string state=PauseController.gamePause ? "paused" : game.InBrake ? "break" : WaveController.NextWave>0 ? $"next wave in {WaveController.NextWave:F1} s" : "wave on";
    Console.Write(FormattableString.Invariant($"wave {game.wave} | enemies {GameObject.FindGameObjectsWithTag("enemy").Length} | coins {game.money} | damage {game.damage} | health {game.health} | rate {game.shootingRate} | bar {scene.healthText.text} | {state}"));
    if(scene.shop.gameObject.activeSelf)
    {
        // Prints each card's title and cost, such as " Damage: 6;".
        Console.Write($" | {scene.shopTitle.text} |"+string.Concat(scene.shopContent.Cast<Transform>().Select(card=>$" {Scene.Text(card,"Title")} {Scene.Text(card,"cost")};"))+(scene.noCoins.activeSelf ? " not enough coins" : ""));
    }
    Console.WriteLine();
}
