/*
 * Builds the race scene in code under an inactive UI Root that is switched on once all fields are
 * set. Both cars share the layout made by Car. The player car gets its controller, tutorial, nitro
 * button and eight shift lamps, and the opponent gets its bot controllers. Beside them come the
 * tachometer, six shift combo labels, the engine sound sources and a two-layer background.
 * RaceStart is handed the player controller and the opponent car, which ties the race to both.
 */
using CyroNor.TunerLife;
using UnityEngine;

namespace Example
{
    /// <summary>The race scene: both cars, the tachometer, the shift combo texts, the engine sound, the background and the start.</summary>
    public static class RaceScene
    {
        public static void Build()
        {
            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            Transform ui = root.transform;

            RaceCar playerCar = Car("PlayerCar", ui);
            CarPlayerController player = playerCar.gameObject.AddComponent<CarPlayerController>();
            player.manual = Host.Add<RaceTutorial>("Tutorial", ui);
            player.manual.stage0 = Host.Add<UILabel>("Stage0", player.manual.transform).gameObject;
            player.manual.stage1 = Host.Add<UILabel>("Stage1", player.manual.transform).gameObject;
            player.manual.stage2 = Host.Add<UILabel>("Stage2", player.manual.transform).gameObject;
            player.nitroButton = Host.Add<UIButton>("NitroButton", ui);
            player.nitroButtonAnimationFiller = Host.Add<UISprite>("NitroFiller", player.nitroButton.transform);
            player.NitroSound = playerCar.gameObject.AddComponent<AudioSource>();
            // The eight lamps, Lamp0 to Lamp7, keep array order under ShiftLamps.
            player.mShiftLampSprites = new GameObject[8];
            Transform lamps = new GameObject("ShiftLamps").transform;
            lamps.SetParent(ui);
            for (int i = 0; i < player.mShiftLampSprites.Length; i++)
                player.mShiftLampSprites[i] = Host.Add<UISprite>("Lamp" + i, lamps).gameObject;

            RaceCar opponentCar = Car("OpponentCar", ui);
            // The opponent carries both BotController and CarOpponentController on its car object.
            opponentCar.gameObject.AddComponent<BotController>();
            opponentCar.gameObject.AddComponent<CarOpponentController>();

            Transform tachometer = new GameObject("Tachometer").transform;
            tachometer.SetParent(ui);
            // The tachometer's parts are only created and named here; no field is pointed at them.
            Host.Add<UILabel>("GearLabel", tachometer);
            Host.Add<UILabel>("SpeedLabel", tachometer);
            Host.Add<UISprite>("Arrow", tachometer);

            Transform combo = new GameObject("ShiftComboText").transform;
            combo.SetParent(ui);
            foreach (string text in new[] { "Perfect1", "Perfect2", "Perfect3", "Perfect4", "Perfect5", "Bad" })
            {
                UILabel label = Host.Add<UILabel>(text, combo);
                // Perfect has seven letters, so Substring(7) leaves the number: Perfect3 reads
                // Perfect shift x3, and Bad reads Bad shift.
                label.text = text == "Bad" ? "Bad shift" : "Perfect shift x" + text.Substring(7);
                // Each scale tween is added disabled, so it stays still until enabled.
                label.gameObject.AddComponent<TweenScale>().enabled = false;
            }

            CarEngineSoundController sound = Host.Add<CarEngineSoundController>("EngineSound", ui);
            sound.engine = Host.Add<AudioSource>("Engine", sound.transform);
            sound.turbo = Host.Add<AudioSource>("Turbo", sound.transform);
            sound.shift = Host.Add<AudioSource>("Shift", sound.transform);

            ParallaxBackground background = Host.Add<ParallaxBackground>("Background", ui);
            // layers and speeds pair by index: Far moves at 0.2 and Near at 1.
            background.layers = new[] { Host.Add<UITexture>("Far", background.transform).transform, Host.Add<UITexture>("Near", background.transform).transform };
            background.speeds = new[] { 0.2f, 1f };

            RaceStart start = Host.Add<RaceStart>("RaceStart", ui);
            start.player = player;
            start.opponentCar = opponentCar;
            start.labelCountdown = Host.Add<UILabel>("Countdown", start.transform);
            start.labelResult = Host.Add<UILabel>("Result", start.transform);
            root.SetActive(true);
        }

        private static RaceCar Car(string name, Transform ui)
        {
            RaceCar car = Host.Add<RaceCar>(name, ui);
            car.body = Host.Add<UITexture>("Body", car.transform);
            // The vinyl is a child of the body rather than of the car, so it follows the body's
            // transform.
            car.vinyl = Host.Add<UITexture>("Vinyl", car.body.transform);
            // wheels holds the back wheel at index 0 and the front wheel at index 1.
            car.wheels = new[] { Host.Add<UITexture>("WheelBack", car.transform), Host.Add<UITexture>("WheelFront", car.transform) };
            car.nitroFlame = Host.Add<UISprite>("NitroFlame", car.transform).gameObject;
            return car;
        }
    }
}
