/*
 * Runs the whole game on one screen: the title menu, a world picker, info and credits pages, a
 * how-to-play page and the sky-diving rounds. A single GameState field decides what happens, and
 * Update, HandleInput and DrawHud all branch on it. Each frame Update moves the plane, clouds,
 * platform, hazards and diver, tests the diver's feet against the island, the water and two side
 * boxes, and turns a death or a landing into lives, score and the next state. HandleInput turns
 * fresh touches into jumps or button presses, Draw paints the scene back to front, and DrawHud
 * adds the text for the current state. Best score and best world are kept in a "record" file and
 * an unfinished game in a "state" file in isolated storage; the constructor reads both before
 * LoadAssets uses them to pick the starting level.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;
namespace SkyDiver
{
    // This screen represents the actual gameplay.

    class GameplayScreen : GameScreen
    {
        // Textures
        Texture2D diverTexture;
        /// <summary>
        /// Never drawn here; the sky is a plain clear to SkyColor in DrawBackground.
        /// </summary>
        Texture2D backGroundTexture;
        Texture2D planeTexture;
        Texture2D cloudTexture1, cloudTexture2, cloudTexture3,cloudTexture4;
        /// <summary>
        /// A plain square texture, stretched to draw the translucent water strip, handed to the
        /// diver, and used by drawBB to outline boxes.
        /// </summary>
        Texture2D cuadradoBlanco;
        Texture2D livesIconTexture;
        Texture2D floorTexture;
        Texture2D flagTexture;
        /// <summary>
        /// One texture shared by both pteranodon kinds.
        /// </summary>
        Texture2D texturePteron;
        Texture2D textureSpikes;
        Texture2D logo;
        Texture2D buttonBorderTexture,buttonFacebookTexture,buttonFacebookBorderTexture,buttonMailTexture,buttonIETexture;
        // Sonidos
        SoundEffectInstance pteranodon;
        SoundEffectInstance spikes1;
        SoundEffectInstance spikes2;
        SoundEffectInstance splash;
        SoundEffectInstance spat;
        SoundEffectInstance parachute;
        SoundEffectInstance landing;
        SoundEffectInstance shout;
        SoundEffectInstance lifeRing;

        /// <summary>
        /// True only while LoadAssets runs; nothing shown here reads it.
        /// </summary>
        bool loading;
        /// <summary>
        /// Gate for every sound: playSound plays nothing while it is false, and LoadAssets sets it
        /// true.
        /// </summary>
        bool soundOn;
        /// <summary>
        /// Current world, 1 to 10: it multiplies the score of each landing and selects a palette
        /// and hazards in ChangeWorld. The world picker also reuses it as its cursor.
        /// </summary>
        int world;
        /// <summary>
        /// Where the diver landed or died, with X stored relative to the moving platform, so that
        /// Update can keep a landed body on the island as it slides.
        /// </summary>
        Vector2 landPosition;
        // Suelo
        BoundingBox bbLand;
        /// <summary>
        /// Each pteranodon kind is updated, drawn and collision-tested only while its flag is set;
        /// ChangeWorld sets the flags for each world.
        /// </summary>
        bool activePteron;
        Pteron pteron;
        bool activePteron2;
        Pteron2 pteron2;

        /// <summary>
        /// activeSpikes turns the spike cycle on for a world; spikesUp is the current phase, and it
        /// raises the landing box and makes contact deadly.
        /// </summary>
        bool activeSpikes;
        bool spikesUp;
        
        SpriteFont hudFont;

        /// <summary>
        /// Values 0 to 4 are the menu screens and values 5 to 9 the phases of a jump; HandleInput's
        /// default branch and DrawHud's last branch handle the jump phases.
        /// </summary>
        enum GameState
        {
            MENU=0,
            INSTRUCTIONS=1,
            NEW_GAME=2,
            CREDITS=3,
            INFO=4,
            ON_PLANE = 5,
            JUMPING = 6,
            DEAD = 7,
            GAME_OVER = 8,
            SAVED = 9
        }
        /// <summary>
        /// Every screen starts on the title menu.
        /// </summary>
        GameState state=GameState.MENU;
        // Viento
        float wind; // Negativo izquierda, positivo derecha
        // Spikes
        int spikesTimeout;
        /// <summary>
        /// spikesTimeout counts down in milliseconds and the phase flips when it reaches zero;
        /// spikesTime is the period it is refilled with (2000, or 1500 in world 9).
        /// </summary>
        int spikesTime;
        /// <summary>
        /// Number of 96-pixel tiles drawFloor lays down: one left cap, floorSize-2 middle tiles and
        /// one right cap. The island is centred on the 480-pixel-wide screen, so 5 tiles fill it
        /// from 0 to 480.
        /// </summary>
        int floorSize; // Tamaño del suelo-1 (sin contar esquinas)
        /// <summary>
        /// Level starts at 1. Every five levels make one world, and reaching 46 ends the game.
        /// </summary>
        int level;
        // Temporalmente al perder siguiente nivel = nivel actual, se usará para guardar el record
        int previousLevel;
        // Tiempo para reaccionar al morir
        int deadTimeout;
        // Puntucación
        float score;
        /// <summary>
        /// Successful landings in the current level; Start moves to the next level once this
        /// reaches 3.
        /// </summary>
        int jumps;
        /// <summary>
        /// highScore is loaded from and saved to the record file. The platform fields describe the
        /// island's sideways slide: platformOffset is its shift in pixels, kept roughly within
        /// ±150, platformSpeed is in pixels per millisecond, and platformDirection is +1 or -1.
        /// </summary>
        float highScore; 
        float platformSpeed;
        float platformOffset;
        int platformDirection;
        /// <summary>
        /// centerPoints (0 to 50) and heightPoints (10 to 100) are the two bonuses for the last
        /// landing; worldPoints is cleared but not read here.
        /// </summary>
        int centerPoints;
        int heightPoints;
        int worldPoints;
        /// <summary>
        /// Landings in a row. Start adds 1 per jump and a death sets it to 0; it multiplies each
        /// landing's score.
        /// </summary>
        int multiplier;
        Diver diver;
        Shark shark;
        /// <summary>
        /// Highest world reached, loaded from the record file and never lowered. Above 1 it unlocks
        /// the world picker and its CHANGE WORLD button.
        /// </summary>
        int bestWorld;
        int bestLevel;
        /// <summary>
        /// The clouds LoadAssets creates, updated with the current wind and recoloured to
        /// CloudColor every frame.
        /// </summary>
        List<Nube> clouds;
        /// <summary>
        /// A death with lives already at 0 takes this below zero, which ends the game, so 3 lives
        /// allow four failed jumps.
        /// </summary>
        int lives;
        Vector2 planePos;
        /// <summary>
        /// +1 while the plane flies right, -1 while it flies left; Draw mirrors the sprite for -1
        /// and the diver is given it as well.
        /// </summary>
        int planeDir;
        Random random;

        /// <summary>
        /// One particle system reused for every splash, blood burst and bite; each use sets its
        /// colours and position before starting an emission.
        /// </summary>
        Particles.ParticleSystem salpicadura;

        /// <summary>
        /// The palette for the current world, set by reset and ChangeWorld. TextColor also tints
        /// the buttons and the banner border through ReestructuraBotones.
        /// </summary>
        Color SkyColor;
        Color PlaneColor;
        Color IslandColor;
        Color WaterColor;
        public Color CloudColor;
        Color TextColor;

        // Control de la pulsacion del dedo
        bool fingerDown;
        /// <summary>
        /// The finger flags hold this frame's touch and the last frame's; HandleInput acts only
        /// when fingerDown is true and fingerDownPast is false, so holding a finger down counts as
        /// one tap.
        /// </summary>
        bool fingerDownPast;
        bool fingerUp;
        bool fingerUpPast;


        /// <summary>
        /// Position of the last touch; it is stored but not read by the code here.
        /// </summary>
        Vector2 touchPosition;

        /// <summary>
        /// Set once level 46 is reached. After that, deaths and landings no longer change lives or
        /// score, and the congratulation screens cycle.
        /// </summary>
        bool gameFinished;

        /// <summary>
        /// Which ending screen is shown, from 1 to 10 and then back to 1, and the milliseconds left
        /// before the next one.
        /// </summary>
        int congratulationScreen;
        int congratulationTimeout;
        IsolatedStorageFile myStore;
        /// <summary>
        /// True while a resumable game exists. It shows the CONTINUE GAME button, makes reset keep
        /// lives and score, and decides whether the state file is written or deleted.
        /// </summary>
        bool previousState;

        /// <summary>
        /// Last place a finger touched; the menu handlers test it on release, because the touch
        /// collection is empty by then.
        /// </summary>
        Vector2 lastTouchPosition;
        /// <summary>
        /// The button under the current touch, or null; at most one button is held down at a time.
        /// </summary>
        Button pressedButton;
        List<Button> buttonListMenu,buttonListInfo,buttonListNewGame;
        /// <summary>
        /// Reads the saved files before any content exists, so LoadAssets can use previousState and
        /// previousLevel to choose where play resumes.
        /// </summary>
        public GameplayScreen()
        {
            // Cargo Beastworld de disco
            this.bestWorld = 1;
            this.previousLevel = 1;
            // A missing record file is created holding high score 0 and best world 1.
            this.myStore = IsolatedStorageFile.GetUserStoreForApplication(); 
            if (!myStore.FileExists("record"))
            {
                crearFichero();
                this.highScore = 0;   
            }
            else
            {
                cargarFichero();
            }
            // cargarEstado sets previousState to true only when the state file's lines are all
            // non-empty.
            if (myStore.FileExists("state"))
            {
                cargarEstado();
            }
            else
            {
                previousState = false;
            }

            // Inicializamos variables
            this.loading = true;
            // Registers the gestures this screen takes; the handlers here read raw TouchState
            // rather than gestures.
            this.EnabledGestures = GestureType.Hold | GestureType.Tap | GestureType.HorizontalDrag | GestureType.VerticalDrag | GestureType.DragComplete;
            random=new Random ();
            // random.Next(-10,10) returns -10 to 9, so the wind ranges from -0.10 to 0.09; a
            // negative value pushes left.
            this.wind = random.Next(-10,10)/100.0f;
            this.planePos = new Vector2 (220,120);
            this.planeDir = 1;
            this.activePteron = false;
            this.activePteron2 = false;
            pteron2 = null;
            this.pteron = null;
            this.spikesTimeout = 2000;
            this.spikesTime = 2000;
            this.spikesUp = false;
            this.state=GameState.MENU;
            this.wind = random.Next(-10,10)/100.0f;
            this.spikesUp = false;
            this.spikesTimeout = spikesTime;
            // pteron is null at this point, so this reset does nothing; the objects are built in
            // LoadAssets and reset by Start.
            if (this.pteron != null)
            {
                this.pteron.reset();
            }
            this.centerPoints = 0;
            this.heightPoints = 0;
            this.worldPoints = 0;
            // Inicializo controlador de pulsación
            this.fingerDown = false;
            this.fingerDownPast = false;
        }
        /// <summary>
        /// Loads every texture, sound and font, builds the diver, shark, pteranodons, clouds,
        /// particles and the three button lists, then resets to level 1 or to the saved level. The
        /// order matters: the Button constructors need hudFont and the button textures, and
        /// ReestructuraBotones indexes into all three lists.
        /// </summary>
        public void LoadAssets()
        {
            this.logo = Load<Texture2D> ("Textures/logoJuego");
            this.diverTexture = Load<Texture2D>("Textures/skydiver");
            this.diver = new Diver(ScreenManager.Game, ScreenManager.SpriteBatch,
                                    diverTexture,
                                    Load<Texture2D>("Textures/paracaidas"),
                                    Load<Texture2D>("Textures/cuadradoBlanco"));
            // The diver is given the plane position and wind now, and then again on every Update.
            this.diver.planePosition = planePos;
            this.diver.wind = wind;
            this.shark = new Shark(ScreenManager.Game, ScreenManager.SpriteBatch,
                                    Load<Texture2D>("Textures/tiburon"));

            this.textureSpikes = Load<Texture2D>("Textures/Pinchos");
            this.planeTexture = Load<Texture2D>("Textures/avion");
            this.floorTexture = Load<Texture2D>("Textures/suelo");

            this.texturePteron = Load<Texture2D>("Textures/terodactilo");
            // Both pteranodons get the same texture, a starting value of 370 and the current wind.
            this.pteron = new Pteron(ScreenManager.Game, ScreenManager.SpriteBatch,
                                     texturePteron,370,wind);
            this.pteron2 = new Pteron2(ScreenManager.Game,ScreenManager.SpriteBatch,
                                      texturePteron,370,wind);
            this.cloudTexture1 = Load<Texture2D>("Textures/nube1");
            this.cloudTexture2 = Load<Texture2D>("Textures/nube2");
            this.cloudTexture3 = Load<Texture2D>("Textures/nube3");
            this.cloudTexture4 = Load<Texture2D>("Textures/nube4");
            this.flagTexture = Load<Texture2D>("Textures/bandera");
            this.livesIconTexture = Load<Texture2D>("Textures/livesIcon");
            clouds = new List<Nube>(4);
            // Five clouds at random positions (X from -500 to 899, Y from 50 to 449). i % 3 cycles
            // textures 1, 2 and 3, and only texture 1 is half transparent. The fifth cloud (i ==
            // 4) is switched to texture 4, so the clouds use textures 1, 2, 3, 1 and 4.
            for (int i = 0; i < 5; i++)
            {
                Texture2D cloudTexture;
                Vector2 cloudPointPos=new Vector2(random.Next(-500,900),random.Next(50,450));                
                float transparency;
                switch (i % 3)
                {
                    case 0:
                        cloudTexture = cloudTexture1;
                        transparency = 0.5f;
                        break;
                    case 1:
                        cloudTexture = cloudTexture2;
                        transparency = 1;
                        break;
                    default:
                        cloudTexture = cloudTexture3;
                        transparency = 1;
                        break;
                }
                if (i == 4)
                {
                    cloudTexture = cloudTexture4;
                    transparency = 1;
                }
                Nube tmpCloud = new Nube(ScreenManager.Game, ScreenManager.SpriteBatch,
                                         cloudTexture, cloudPointPos, CloudColor,wind,transparency);
                clouds.Add(tmpCloud);
            }
            this.cuadradoBlanco = Load<Texture2D>("Textures/cuadradoBlanco");

            this.salpicadura = new Particles.ParticleSystem(ScreenManager.Game, ScreenManager.SpriteBatch,
                                    Load<Texture2D>("Particles/square"));
            // The particle settings come from an XML file in the content folder.
            this.salpicadura.LoadXML("Content/Particles/salpicadurasangre.xml");
            this.salpicadura.Initialize();

            this.hudFont = Load<SpriteFont>("Fonts/arcade");
            this.pteranodon=Load<SoundEffect>("Sounds/teranodon1").CreateInstance();
            this.spikes1=Load<SoundEffect>("Sounds/spikes1").CreateInstance();
            this.spikes2=Load<SoundEffect>("Sounds/spikes2").CreateInstance();
            this.splash = Load<SoundEffect>("Sounds/splash").CreateInstance();
            this.spat=Load<SoundEffect>("Sounds/spat").CreateInstance();
            this.parachute=Load<SoundEffect>("Sounds/parachute").CreateInstance();
            this.landing = Load<SoundEffect>("Sounds/landing").CreateInstance();
            this.shout = Load<SoundEffect>("Sounds/shout").CreateInstance();
            this.lifeRing = Load<SoundEffect>("Sounds/Life").CreateInstance();

            this.buttonBorderTexture = Load<Texture2D>("Textures/buttonBorder");
            this.buttonIETexture = Load<Texture2D>("Textures/ieButton");
            this.buttonMailTexture = Load<Texture2D>("Textures/mailButton");
            this.buttonFacebookTexture = Load<Texture2D>("Textures/facebookButton");
            this.buttonFacebookBorderTexture = Load<Texture2D>("Textures/facebookButtonBorder");
            
            
            // These must follow the font and button texture loads above.
            LoadMenuAssets();
            LoadNewGameAssets();
            LoadInfoAssets();

            this.soundOn = true;
            this.loading = false;
            // With a saved game, reset keeps the loaded lives, score, jumps and multiplier and
            // replays levels up to previousLevel, so the world and floor match the saved level.
            if (previousState)
            {
                reset(previousLevel);
            }
            else
            {
                reset(1);
            }
            // Run after reset so the buttons take the resumed world's TextColor and CONTINUE GAME
            // shows only when a game can be resumed.
            ReestructuraBotones();
            ((SkyDiverGame)ScreenManager.Game).bannerAd.Visible = true;
            // Loading can take a long time, and this stops the first Update from seeing that time
            // as elapsed game time.
            ScreenManager.Game.ResetElapsedTime ();
        }
        
        public override void LoadContent()
        {
            LoadAssets();
            base.LoadContent();
        }

        /// <summary>
        /// Everything goes inside one sprite batch in painter's order: sky, clouds, plane, island,
        /// diver, shark, pteranodons, water strip, HUD text and particles last.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();
            this.DrawBackground();
            foreach (Nube cloud in this.clouds)
            {
                // Clouds are recoloured every frame, so a world change shows at once.
                cloud.color = CloudColor;
                cloud.Draw(gameTime);
            }
            
            if (planeDir==1)
            {
                this.ScreenManager.SpriteBatch.Draw(planeTexture, planePos,PlaneColor);
            }
            else
            {
                // Flipped horizontally while the plane flies left.
                this.ScreenManager.SpriteBatch.Draw(planeTexture, planePos, null, PlaneColor, 0,
                                                    Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0);
            }
            this.drawFloor();
            this.diver.Draw(gameTime);
            this.shark.Draw(gameTime);
            if (this.activePteron)
            {
                this.pteron.Draw(gameTime);
            }
            if (this.activePteron2)
            {
                this.pteron2.Draw(gameTime);
            }
            // A half-transparent strip from y 760 down to 860, drawn after the diver and shark so
            // they look submerged.
            this.ScreenManager.SpriteBatch.Draw(cuadradoBlanco, new Rectangle(0, 760, 480, 100), WaterColor*0.5f);
            this.DrawHud(gameTime);
            this.salpicadura.Draw(gameTime);
            this.ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Advances one frame. It moves the plane, clouds and platform, rebuilds the landing box,
        /// resolves contact with the island, water and side boxes, turns a finished jump into score
        /// or a lost life, then steps the hazards, particles, shark and ending screens. The score
        /// and lives logic runs only in JUMPING, and each landing or death switches the state away
        /// from JUMPING.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // 0.09 pixels per millisecond is 90 pixels a second. The plane turns at X 390 and at X
            // 0 and may overshoot either end by one frame's movement.
            planePos.X += planeDir * 0.09f * gameTime.ElapsedGameTime.Milliseconds;
            if (planePos.X > 390.0f)
            {
                planeDir = -1;
            }
            if (planePos.X < 0)
            {
                planeDir = 1;
            }
            // The diver copies the plane's position and heading, so before a jump it rides along
            // with the plane.
            this.diver.wind = wind;
            this.diver.planePosition = planePos;
            this.diver.planeDirection = planeDir;
            this.diver.Update(gameTime);
            foreach (Nube cloud in this.clouds)
            {
                cloud.wind = wind;
                cloud.Update(gameTime);
            }
            // The island slides at platformSpeed pixels per millisecond and turns back once its
            // offset passes ±150. For example, at speed 0.04 that is 40 pixels a second, so going
            // from centre to one edge takes about 3.75 seconds.
            this.platformOffset += platformDirection*platformSpeed* gameTime.ElapsedGameTime.Milliseconds;
            if (platformOffset > 150)
            {
                platformDirection = -1;
            }
            else if (platformOffset < -150)
            {
                platformDirection = 1;
            }
            // Left edge of the island, the same formula drawFloor uses; for example, floorSize 2
            // gives (480-192)/2 = 144.
            int leftPosition=(480 - floorSize*96) / 2;
            if (spikesUp)
            {
                // With spikes up, the top of the landing box moves from y 720 to y 700, so the
                // diver touches it 20 pixels higher, on the spikes. The box is inset 5 pixels on
                // the left and 2 on the right and shifted by the platform offset.
                this.bbLand = new BoundingBox(new Vector3(leftPosition+5+(int)platformOffset, 700, 0),
                                          new Vector3(478-leftPosition+(int)platformOffset, 725, 1));
            }
            else
            {
                this.bbLand = new BoundingBox(new Vector3(leftPosition+5+(int)platformOffset, 720, 0),
                                          new Vector3(478-leftPosition+(int)platformOffset, 725, 1));
            }
            // Compruebo posición del parca
            if (this.diver.bbFeet.Intersects(this.bbLand))
            {
                // Passing true reports the spikes as deadly; outside spike worlds or while they
                // are down, contact counts as ground.
                if (spikesUp && activeSpikes)
                {
                    this.diver.FloorContact(true);
                }
                else
                {
                    this.diver.FloorContact(false);
                }
                // The menu, instructions and states already ended are excluded, so a body on the
                // ground during those screens does not bleed or replay the sound.
                if (this.diver.isDead()
                    && this.state!=GameState.DEAD
                    && this.state!=GameState.GAME_OVER
                    && this.state!=GameState.MENU
                    && this.state!=GameState.INSTRUCTIONS)
                {
                    playSound(this.spat);

                    this.salpicadura.EmissionPosition.X = this.diver.position.X;
                    this.salpicadura.EmissionPosition.Y = this.diver.position.Y+10;
                    this.salpicadura.particleColor1 = Color.Red;
                    this.salpicadura.particleColor2 = Color.Red;
                    this.salpicadura.StartEmission ();
                    this.landPosition = this.diver.position;
                    // Stored relative to the platform so the body can ride along with the island.
                    this.landPosition.X -= this.platformOffset;
                    
                    
                }
                else if (this.diver.isSaved()
                         && this.state!=GameState.SAVED
                         && this.state!=GameState.GAME_OVER
                         && this.state!=GameState.MENU
                         && this.state!=GameState.INSTRUCTIONS
                        )
                {
                    playSound(this.landing);
                    // Risk bonus from the height the chute opened at: above 500 gives 100, above
                    // 420 gives 50, above 250 gives 20, and otherwise 10.
                    if (this.diver.heightOpening > 500)
                    {
                        this.heightPoints = 100;
                    }
                    else if (this.diver.heightOpening > 420)
                    {
                        this.heightPoints = 50;
                    }
                    else if (this.diver.heightOpening > 250)
                    {
                        this.heightPoints = 20;
                    }
                    else
                    {
                        this.heightPoints = 10;
                    }
                    this.landPosition = this.diver.position;
                    this.landPosition.X -= this.platformOffset;
                    // base2 is half the island's width, so the accuracy bonus falls from 55 at the
                    // centre (X 240) to 0 at the island's edge and is clamped to 0–50. For
                    // example, with floorSize 5, base2 is 240, and a landing at X 300 gives
                    // (int)(55 - 60/240*55) = 41. Any landing within about 21 pixels of the centre
                    // gets the full 50.
                    float base2=floorSize*48;
                    float distance = Math.Abs(this.landPosition.X - 240);
                    this.centerPoints =(int)(55-(distance/base2)*55);
                    if (centerPoints < 0)
                    {
                        this.centerPoints = 0;
                    }
                    else if (centerPoints > 50)
                    {
                        this.centerPoints = 50;
                    }
                }
            }
            // Hay que comprobar si cae al agua
            if (diver.bbFeet.Intersects(new BoundingBox(new Vector3(-1000, 800, 0), new Vector3(1000, 900, 1))))
            {
                // The water box spans y 800 to 900 and is very wide, so any fall that reaches it
                // counts.
                this.diver.WaterContact();
                // Aqui van las comprobaciones de si el diver se ha ahogado y de si se lo ha merendado el tiburon
                if (this.diver.isDead()
                    && this.state!=GameState.DEAD
                    && this.state!=GameState.GAME_OVER
                    && this.state!=GameState.MENU
                    && this.state!=GameState.INSTRUCTIONS)
                {
                    // El tiburon tiene su rol en el agua
                    this.shark.diverInWater((int)this.diver.position.X+12);

                    // The drowning splash is white and water-coloured and starts 17 pixels above
                    // the diver.
                    this.salpicadura.particleColor1 = Color.White;
                    this.salpicadura.particleColor2 = WaterColor;

                    this.salpicadura.EmissionPosition.X = this.diver.position.X;
                    this.salpicadura.EmissionPosition.Y = this.diver.position.Y - 17;
                    this.salpicadura.StartEmission ();
                    playSound(this.splash);
                }
                // The diver's visible flag makes sure a bite gets its burst of blood only once.
                if (this.shark.DiverBite && this.diver.visible)
                {
                    // Sonido de rotura de huesos
                    playSound(this.spat);
                    // Manchas de sangre
                    this.salpicadura.EmissionPosition.X = this.diver.position.X;
                    this.salpicadura.EmissionPosition.Y = this.diver.position.Y+2;
                    this.salpicadura.particleColor1 = Color.Red;
                    this.salpicadura.particleColor2 = Color.SeaGreen;
                    this.salpicadura.StartEmission ();
                    this.diver.visible = false;
                }
                // The body is held at the water surface while this contact lasts.
                this.diver.position.Y = 765;
            }
            // El diver ha salido de la zona
            if (diver.bbFeet.Intersects(new BoundingBox(new Vector3(-100, 0, 0), new Vector3(-50, 900, 1)))
                || diver.bbFeet.Intersects(new BoundingBox(new Vector3(530, 0, 0), new Vector3(580, 900, 1))))
            {
                // The two side boxes lie just beyond each screen edge (x -100 to -50 and 530 to
                // 580). Touching one is handled like water and then flagged out of bounds, which
                // DrawHud reports.
                this.diver.WaterContact();
                if (this.diver.isDead()
                    && this.state!=GameState.DEAD
                    && this.state!=GameState.GAME_OVER
                    && this.state!=GameState.MENU
                    && this.state!=GameState.INSTRUCTIONS)
                {

                    playSound(this.splash);
                    this.diver.isOutOfBounds = true;

                }
            }
            // Si estoy mal colocado recoloco
            if (this.diver.isSaved() || this.diver.isSpatted || this.diver.isSpiked)
            {
                // A landed, crushed or spiked diver is pinned to its stored landing point plus the
                // current platform offset, so it slides with the island.
                this.diver.position.X = this.landPosition.X+(int)this.platformOffset;
                this.diver.position.Y = 680;
            }
            if (this.state==GameState.JUMPING)
            {
                if (this.diver.isDead())
                {
                    // The result text stays up for 1000 ms before a tap can move on; see the
                    // deadTimeout checks in HandleInput.
                    this.deadTimeout=1000;
                    this.state = GameState.DEAD;
                    if (!this.gameFinished)
                    {
                        // Le quitamos vidas
                        this.lives--;
                        // A death breaks the chain of landings in a row.
                        this.multiplier = 0;
                        if (this.lives<0)
                        {
                            // Mostrar pantalla de game over , control de hi-score y recordatorio a nivel de juego
                            bool checkFile = false;
                            // Best score and best world are written only when a game ends with one
                            // of them beaten.
                            if (this.score > this.highScore)
                            {
                                this.highScore = score;
                                checkFile = true;
                            }
                            if (this.world > this.bestWorld)
                            {
                                this.bestWorld = world;
                                checkFile = true;
                                                                          
                            }
                            if (checkFile)
                            {
                                guardarFichero();
                            }
                            this.state = GameState.GAME_OVER;
                            // Nothing can be resumed after game over, so CONTINUE GAME disappears
                            // and Serialize deletes the state file.
                            this.previousState = false;
                        }
                    }
                }
                if (this.diver.isSaved())
                {
                    // Mostrar animación y puntuación
                    this.deadTimeout=1000;
                    // The state changes here, so the scoring below runs once per landing.
                    this.state = GameState.SAVED;
                    if (!this.gameFinished)
                    {
                        // Si ha ganado pasas a l próximo nivel y obtienes puntos
                        this.jumps++;
                        float scoreAux = score;
                        // Score = (accuracy + risk) × landings in a row × world. For example, 41 +
                        // 50 with a chain of 2 in world 3 adds 91 × 2 × 3 = 546.
                        this.score += ((this.centerPoints + this.heightPoints)*this.multiplier)*this.world;
                        // A life is added when the score crosses 5000 and when it crosses 10000.
                        // From 25000 upward the thresholds form one else-if chain, so a single
                        // landing adds at most one life from that chain.
                        if (this.score>=5000 && scoreAux<5000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        if (this.score >= 10000 && scoreAux < 10000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        if (this.score >= 25000 && scoreAux < 25000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if(this.score>=50000 && scoreAux<50000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 100000 && scoreAux < 100000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 250000 && scoreAux < 250000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 500000 && scoreAux < 500000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 1000000 && scoreAux < 1000000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 2500000 && scoreAux < 2500000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 5000000 && scoreAux < 5000000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                        else if (this.score >= 10000000 && scoreAux < 10000000)
                        {
                            this.lives++;
                            playSound(lifeRing);
                        }
                    }
                }
            }
            // Mostrar puntuaciones y animación
            if (this.state==GameState.SAVED || this.state==GameState.DEAD || this.state==GameState.GAME_OVER)
            {
                // Counts the result screen's delay down to zero and keeps it from going negative.
                this.deadTimeout-=gameTime.ElapsedGameTime.Milliseconds;
                if (this.deadTimeout < 0)
                {
                    this.deadTimeout = 0;
                }
            }
            if (this.activePteron)
            {
                // Actualizo viento y posición de distracción
                this.pteron.wind = wind;
                // The pteranodons get the diver's position every frame, and their Update uses it.
                this.pteron.diverPos = this.diver.position;
                this.pteron.Update(gameTime);
                // This kind is tested against the parachute; a hit cuts the ropes, and the diver
                // falls without a chute.
                if (this.pteron.bbPteron.Intersects(this.diver.bbParachute))
                {
                    // Te han jincado se acabó
                    playSound(pteranodon);
                    this.diver.cutRopes ();
                    playSound (shout);

                }
            }
            if (this.activePteron2)
            {
                this.pteron2.wind = wind;
                this.pteron2.diverPos = this.diver.position;
                this.pteron2.Update(gameTime);

                // This kind is tested against the diver's body; a hit hides the diver, reports a
                // deadly floor contact and sets isEated, which DrawHud shows as its own death
                // message.
                if (this.pteron2.bbPteron.Intersects(this.diver.bbDiver))
                {
                    // Te han jincado se acabó
                    playSound(pteranodon);
                    if (this.diver.visible)
                    {
                        this.salpicadura.EmissionPosition.X = this.diver.position.X;
                        this.salpicadura.EmissionPosition.Y = this.diver.position.Y;
                        this.salpicadura.particleColor1 = Color.Red;
                        this.salpicadura.particleColor2 = Color.Red;
                        this.salpicadura.StartEmission ();
                        this.diver.visible = false;
                        this.diver.FloorContact(true);
                        this.diver.isEated = true;
                    }
                }
            }
            if (this.activeSpikes)
            {
                this.spikesTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                if (this.spikesTimeout <= 0)
                {
                    // The spikes are not raised while the round shows a landing, and not lowered
                    // while it shows a death, so a landed diver stays safe and a spiked one stays
                    // on the spikes. The timer is refilled either way.
                    if (!this.spikesUp && this.state!=GameState.SAVED)
                    {
                        playSound(this.spikes1);
                        this.spikesUp = true;
                    }
                    else if (this.spikesUp && this.state!=GameState.DEAD)
                    {
                        playSound(this.spikes2);
                        this.spikesUp = false;
                    }
                    this.spikesTimeout = this.spikesTime;
                }
            }
            // The particles and shark update every frame in every state, so a burst or bite
            // started during a round plays out.
            this.salpicadura.Update(gameTime);
            this.shark.Update(gameTime);
            if (this.gameFinished)
            {
                // Ending screens: after the first 5000 ms, and then every 7000 ms, the next screen
                // is shown. ChangeWorld(screen) recolours the scene to that world's palette. After
                // screen 10 the counter goes back to 1, so the palettes keep cycling.
                this.congratulationTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                if (this.congratulationTimeout < 0)
                {
                    this.congratulationTimeout = 7000;
                    this.congratulationScreen++;
                    this.ChangeWorld(this.congratulationScreen);
                    this.ReestructuraBotones();
                    if (this.congratulationScreen >= 10)
                    {
                        this.congratulationScreen = 1;
                    }
                   
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Works out this frame's touch state, passes it to the handler for the current screen, and
        /// then deals with Back. fingerDownPast is updated only after the switch, so each handler
        /// can still compare this frame with the last.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Any touch counts as the finger being down, and when several are present the last
            // one's position is used.
            if (input.TouchState.LongCount() != 0)
            {
                this.fingerDown=true;
                this.fingerUp = false;
                this.touchPosition = input.TouchState.Last().Position;
            }
            else
            {
                this.fingerDown = false;
                this.fingerUp = true;
            }
            switch (this.state)
            {
                // The menu, world picker and info pages use their own button handlers, and the
                // credits handler does nothing.
                case GameState.MENU:
                    HandleInputMenu(input);
                    
                    
                    break;
                case GameState.NEW_GAME:
                    HandleInputNewGame(input);
                    break;
                case GameState.CREDITS:
                    this.HandleInputCredits(input);
                  
                    break;
                case GameState.INFO:
                    this.HandleInputInfo(input);
                    break;
               
                case GameState.INSTRUCTIONS:
                    // A fresh tap on the instructions page begins the first jump through Start.
                    if (this.fingerDown && !this.fingerDownPast)
                    {
                        // Empezar juego
                        Start();
                    }
                    break;
                default:
                    // The jump phases respond only to a fresh tap: on the plane it launches the
                    // jump; after a death or landing it starts the next round once the result
                    // delay is over; after game over it returns to the menu; and during the fall
                    // it goes to the diver with the parachute sound.
                    if (this.fingerDown && !this.fingerDownPast)
                    {
                        if (this.state == GameState.ON_PLANE)
                        {
                            this.state = GameState.JUMPING;
                            // The jump tap is also passed to the diver, so the fall begins in this
                            // frame.
                            this.diver.Tap();
                        }
                        else if (this.state == GameState.DEAD)
                        {
                            if (deadTimeout <= 0)
                            {
                                // Start moves to ON_PLANE, and the extra Tap makes the diver react
                                // to this same touch.
                                Start();
                                this.diver.Tap();
                            }
                        }
                        else if (this.state == GameState.SAVED)
                        {
                            if (deadTimeout <= 0)
                            {
                                Start();
                                this.diver.Tap();
                            }
                        }
                        else if (this.state == GameState.GAME_OVER)
                        {
                            if (deadTimeout <= 0)
                            {
                                // After game over there is nothing to resume, so the menu hides
                                // CONTINUE GAME.
                                this.previousState = false;
                                ReestructuraBotones();
                                this.state = GameState.MENU;
                                ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = true;
                            }
                        }
                        else
                        {
                            // Taps during the fall are sent to the diver, which uses them for the
                            // parachute steps.
                            playSound(parachute);
                            this.diver.Tap();
                        }
                    }
                    break;
            }
            // Saves this frame's touch state, so the next frame can tell a new touch from a held
            // one.
            this.fingerDownPast = this.fingerDown;
            this.fingerUpPast = this.fingerUp;
            // Back: Escape or a game pad's Back button, once a press
            if (input.BackPressed)
            {
                // Back from every state except the menu, world picker, info and credits saves the
                // game, unless it is over or finished, and returns to the menu.
                if (this.state!=GameState.MENU
                    &&
                    this.state!=GameState.NEW_GAME
                    &&
                    this.state!=GameState.INFO
                    &&
                    this.state!=GameState.CREDITS)
                {

                    if (this.state != GameState.GAME_OVER && !gameFinished)
                    {
                        // guardarEstado also records the level as previousLevel, which CONTINUE
                        // GAME later resumes from.
                        guardarEstado();
                        this.previousState = true;
                    }
                    else
                    {
                        this.previousState = false;
                    }
                    
                    // The diver is put back in its start position so the menu scene shows no
                    // leftover body.
                    this.diver.Reset();
                    ReestructuraBotones();
                    ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = true;
                    this.state = GameState.MENU;
                }
                else if (this.state == GameState.NEW_GAME)
                {
                    if (this.previousState)
                    {
                        // Choosing a world in the picker calls reset for that world, so going back
                        // with a saved game restores the saved level's world and floor before the
                        // menu appears.
                        reset(this.previousLevel); // Tengo que resetear el mundo o pillará el que estaba escogido
                        ReestructuraBotones();
                        diver.Reset();
                    }
                    ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = true;
                    this.state = GameState.MENU;
                }
                else if (this.state == GameState.INSTRUCTIONS)
                {
                    this.previousState = false;
                    ReestructuraBotones();
                    ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = true;
                    this.state = GameState.MENU;

                }
                else if(this.state==GameState.CREDITS)
                {
                    // Back from the credits returns to the info page, not to the menu.
                    this.state = GameState.INFO;
                }
                else if (this.state == GameState.MENU)
                {
                    // Back on the menu exits the game. The state file is deleted first when there
                    // is no resumable game, so a stale save cannot be continued next time.
                    if (!this.previousState)
                    {
                        this.myStore = IsolatedStorageFile.GetUserStoreForApplication(); 
                        if (myStore.FileExists("state"))
                        {
                            this.myStore.DeleteFile("state");
                        }
                    }
                    ScreenManager.Game.Exit();
                    
                }
                else
                    if (this.state==GameState.INFO || this.state==GameState.CREDITS)
                    {
                        // The info page returns to the menu, with the button colours refreshed.
                        ReestructuraBotones();
                        ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = true;
                        this.state = GameState.MENU;
                    }
                
            }
        }

        private void DrawBackground()
        {
            this.ScreenManager.Game.GraphicsDevice.Clear(this.SkyColor);
        }
        /// <summary>
        /// Draws the island as floorSize 96-pixel tiles from one 288-pixel-wide strip (left cap,
        /// middle tile, right cap), all shifted by platformOffset. It adds spikes 32 pixels above
        /// each tile while they are up, and a wind flag near the centre.
        /// </summary>
        private void drawFloor()
        {
            int leftPosition=(480 - floorSize*96) / 2; // Donde empieza el suelo
            // X of the right cap: the mirror of the left edge, less one tile width.
            int rightPosition = 480-leftPosition-96;
            // Puente izquierdo
            this.ScreenManager.SpriteBatch.Draw(this.floorTexture, new Vector2(leftPosition+platformOffset, 704),
                                                new Rectangle(0, 0, 96, 96),IslandColor);
            if (this.spikesUp && this.activeSpikes)
            {
                this.ScreenManager.SpriteBatch.Draw(this.textureSpikes, new Vector2(leftPosition+this.platformOffset,672),IslandColor);
            }
            // floorSize-2 middle tiles sit between the caps; with floorSize 2, only the caps are
            // drawn.
            for (int i = 0; i < floorSize-2; i++)
            {
                this.ScreenManager.SpriteBatch.Draw(this.floorTexture,new Vector2(leftPosition+96*(i+1)+platformOffset, 704),
                                                      new Rectangle(96, 0, 96, 96),IslandColor);
                if (this.spikesUp && this.activeSpikes)
                {
                    this.ScreenManager.SpriteBatch.Draw(this.textureSpikes, new Vector2(leftPosition+96*(i+1)+this.platformOffset,672),IslandColor);
                }
                
            }
            if (this.spikesUp && this.activeSpikes)
            {
                this.ScreenManager.SpriteBatch.Draw(this.textureSpikes, new Vector2(rightPosition+this.platformOffset,672),IslandColor);
            }
            this.ScreenManager.SpriteBatch.Draw(this.floorTexture, new Vector2(rightPosition+platformOffset, 704),
                                                new Rectangle(192, 0, 96, 96),IslandColor);
            // Dibujo el banderin
            int animationPos = (int)(this.wind*100/3.0f)+3;
            // Flag frame = (int)(wind*100/3) + 3, a column of 32-pixel frames: wind -0.10 gives
            // (int)-3.33 + 3 = 0, calm gives 3, and 0.09 gives 6.
            this.ScreenManager.SpriteBatch.Draw(this.flagTexture,new Vector2(224+this.platformOffset,672),new Rectangle(animationPos*32,0,32,32),
                                                Color.White);
           // Fin del suelo
        }
        /// <summary>
        /// Picks the overlay for the current screen. The menu pages each have a draw method; the
        /// instructions are fixed text; a finished game shows the ending screens; and otherwise it
        /// draws the level, score, best score, lives and the message for the jump phase.
        /// </summary>
        private void DrawHud(GameTime gameTime)
        {
            if (this.state==GameState.MENU)
            {
                DrawMenu(gameTime);
            }
            else
            if (this.state == GameState.NEW_GAME)
            {
                this.DrawNewGame(gameTime);
            }
            else
            if (this.state == GameState.INFO)
            {
                this.DrawInfo(gameTime);
            }
            else
            if (this.state == GameState.CREDITS)
            {
                this.DrawCredits(gameTime);
            }
            else
            if (this.state==GameState.INSTRUCTIONS)
            {
                // Passing true centres each line on X 240, the middle of the screen.
                DrawString(this.hudFont, "HOW TO PLAY:", new Vector2(240,100), this.TextColor,true);
                DrawString(this.hudFont, "Tap on the screen to",new Vector2(240,160), this.TextColor,true);
                DrawString(this.hudFont, "start the jump", new Vector2(240,200), this.TextColor,true);
                DrawString(this.hudFont, "Tap again to open the", new Vector2(240,260), this.TextColor,true);
                DrawString(this.hudFont, "parachute", new Vector2(240,300), this.TextColor,true);
                DrawString(this.hudFont, "Tap a third time to",new Vector2(240,360),this.TextColor,true);
                DrawString(this.hudFont, "cut the ropes",new Vector2(240,400),this.TextColor,true);
                DrawString(this.hudFont, "Land smoothly on", new Vector2(240,460), this.TextColor,true);
                DrawString(this.hudFont, "the island", new Vector2(240,500), this.TextColor,true);
            }
            else
            if (this.gameFinished)
            {
                // Screens 1–2 show the ending bonus and total score, screens 3–4 a thanks page,
                // and screens 5–10 a closing message telling the player to press Back.
                switch (this.congratulationScreen)
                {
                    case 1:
                    case 2:
                        DrawString(this.hudFont, "CONGRATULATIONS!", new Vector2(240,200), this.TextColor,true);
                        DrawString(this.hudFont, "You have completed", new Vector2(240,240), this.TextColor,true);
                        DrawString(this.hudFont, "the Level 45!", new Vector2(240,280), this.TextColor,true);
                        DrawString(this.hudFont, "Extra final bonus:", new Vector2(240,350), this.TextColor,true);
                        DrawString(this.hudFont, "100000 points!", new Vector2(240,390), this.TextColor,true);
                        DrawString(this.hudFont, "And 50000 for each", new Vector2(240,430), this.TextColor,true);
                        DrawString(this.hudFont, "life remaining!", new Vector2(240,470), this.TextColor,true);
                        DrawString(this.hudFont, "TOTAL SCORE: " + this.score, new Vector2(240,540), this.TextColor,true);
                        break;

                    case 3:
                    case 4:
                        DrawString(this.hudFont, "Special thanks to:", new Vector2(240,200), this.TextColor,true);
                        DrawString(this.hudFont, "Ana, Bruno and Carla", new Vector2(240,260), this.TextColor,true);
                        DrawString(this.hudFont, "and all the people who", new Vector2(240,300), this.TextColor,true);
                        DrawString(this.hudFont, "bought Blaaps!", new Vector2(240,340), this.TextColor,true);
                        DrawString(this.hudFont, "Dedicated to Daniel:", new Vector2(240,440), this.TextColor,true);
                        DrawString(this.hudFont, "Good luck in London!", new Vector2(240,500), this.TextColor,true);
                        break;
                    default:
                        DrawString(this.hudFont, "THANK YOU FOR PLAYING!", new Vector2(240,300), this.TextColor,true);
                        DrawString(this.hudFont, "PRESS BACK TO RETURN", new Vector2(240, 50), this.TextColor, true);
                        DrawString(this.hudFont, "TO THE MAIN MENU", new Vector2(240, 90), this.TextColor, true);
                        break;

                }
            }
            else
            {
                // Which of the level's three jumps is shown. In SAVED, jumps has already been
                // raised for this landing, so the number steps back one. For example, jumps 3
                // gives 3 % 3 + 1 = 1, which is shown as 3/3.
                int CurrentJump = this.jumps % 3 + 1;
                if (this.state==GameState.SAVED)
                {
                    if (CurrentJump == 1)
                    {
                        CurrentJump = 3;
                    }
                    else
                    {
                        CurrentJump--;
                    }
                }
                DrawString(this.hudFont, "Level: " + level + " " + CurrentJump + "/3",
                               new Vector2(20, 10), this.TextColor);
            
                DrawString(this.hudFont, "Score: " + this.score,
                           new Vector2(20, 50), this.TextColor);
                DrawString(this.hudFont, "Best: " + this.highScore,

                           new Vector2(20, 90), this.TextColor);
                // Mostrar vidas
                int contador = 20;
                // Life icons fill from X 440 leftward, 30 pixels apart, in rows of five, each row
                // 32 pixels lower. For example, 7 lives give five icons at y 20 and two at y 52.
                int dibujado = 0;
                for (int vidas = 0; vidas < this.lives; vidas++)
                {
                    if (vidas % 5 == 0 && vidas != 0)
                    {
                        contador += 32;
                        dibujado = 0;
                    }

                    ScreenManager.SpriteBatch.Draw(this.livesIconTexture, new Vector2(440 - dibujado * 30, contador), Color.White);
                    dibujado++;
                }
                switch (state)
                {
                    case GameState.ON_PLANE:
                        DrawString(this.hudFont, "TAP TO JUMP", new Vector2(240, 300), this.TextColor, true);
                        break;
                    case GameState.DEAD:
                        // The death message comes from the first diver flag that is set, checked
                        // in this order: eaten, out of bounds, crushed, spiked, drowned, and
                        // otherwise a generic one.
                        if (this.diver.isEated)
                        {
                            DrawString(this.hudFont, "YEW!", new Vector2(240, 300), this.TextColor, true);
                            DrawString(this.hudFont, "TRY TO AVOID", new Vector2(240, 340), this.TextColor, true);
                            DrawString(this.hudFont, "THE PTERANODONS", new Vector2(240, 380), this.TextColor, true);
                        }
                        else if (this.diver.isOutOfBounds)
                        {
                            DrawString(this.hudFont, "OUT OF BOUNDS!", new Vector2 (240,300), this.TextColor,true);
                            DrawString(this.hudFont, "PAY ATTENTION TO", new Vector2 (240,340), this.TextColor,true);
                            DrawString(this.hudFont, "THE WIND SPEED", new Vector2 (240,380), this.TextColor,true);
                        }
                        else if (this.diver.isSpatted)
                        {
                            DrawString(this.hudFont, "CRUSH!", new Vector2(240, 300), this.TextColor, true);
                            DrawString(this.hudFont, "YOU LANDED TOO FAST", new Vector2(240, 340), this.TextColor, true);
                        }
                        else if (this.diver.isSpiked)
                        {
                            DrawString(this.hudFont, "AAW!", new Vector2(240, 300), this.TextColor, true);
                            DrawString(this.hudFont, "DO NOT LAND ON", new Vector2(240, 340), this.TextColor, true);
                            DrawString(this.hudFont, "THE SPIKES", new Vector2(240, 380), this.TextColor, true);
                        }
                        else if (this.diver.isDrowned)
                        {
                            DrawString(this.hudFont, "SPLASH!", new Vector2(240, 300), this.TextColor, true);
                            DrawString(this.hudFont, "BEWARE THE SHARK", new Vector2(240, 340), this.TextColor, true);
                        }
                        else
                        {
                            DrawString(this.hudFont, "OOPS!", new Vector2(240, 300), this.TextColor, true);
                            DrawString(this.hudFont, "", new Vector2(240, 340), this.TextColor, true);
                        }
                        break;
                    case GameState.SAVED:
                        String messageSave, messageOther;
                        // The first matching test picks the verdict, so the order sets priority.
                        // For example, risk 50 with accuracy 40 gives "NICE JUMP!", and risk 10
                        // with accuracy 15 gives "GRANDMA JUMP".
                        if (this.heightPoints == 100 && this.centerPoints == 50)
                        {
                            messageSave = "PERFECT!";
                            messageOther = "RISKY AND ACCURATE!";
                        }
                        else if (this.heightPoints == 100)
                        {
                            messageSave = "WOOHOO!";
                            messageOther = "A RISKY JUMP!";
                        }
                        else if (this.centerPoints == 50)
                        {
                            messageSave = "IMPRESSIVE!";
                            messageOther = "AN ACCURATE LANDING!!";
                        }
                        else if (this.centerPoints > 30 && this.heightPoints >= 50)
                        {
                            messageSave = "NICE JUMP!";
                            messageOther = "";
                        }
                        else if (this.centerPoints < 35 && this.heightPoints == 20)
                        {
                            messageSave = "AVERAGE LANDING";
                            messageOther = "";
                        }
                        else if (this.centerPoints < 20 && this.heightPoints < 20)
                        {
                            messageSave = "GRANDMA JUMP";
                            messageOther = "";
                        }
                        else
                        {
                            messageSave = "WELL DONE!";
                            messageOther = "";
                        }
                        DrawString(this.hudFont, messageSave, new Vector2(240, 300), this.TextColor, true);
                        DrawString(this.hudFont, messageOther, new Vector2(240, 340), this.TextColor, true);
                        DrawString(this.hudFont, "Risk bonus: " + this.heightPoints, new Vector2(80, 400), this.TextColor);
                        DrawString(this.hudFont, "Accuracy bonus: " + this.centerPoints, new Vector2(80, 440), this.TextColor);
                        DrawString(this.hudFont, "In a row bonus: x" + this.multiplier, new Vector2(80, 480), this.TextColor);
                        DrawString(this.hudFont, "World bonus: x" + this.world, new Vector2(80, 520), this.TextColor);
                        // Same formula as the score just added in Update; multiplier and world do
                        // not change until Start, so the total matches.
                        DrawString(this.hudFont, "TOTAL SCORE: " + ((this.centerPoints + this.heightPoints) * this.multiplier) * this.world, new Vector2(80, 580), this.TextColor);

                        break;
                    case GameState.GAME_OVER:
                        DrawString(this.hudFont, "GAME OVER", new Vector2(240, 300), this.TextColor, true);
                        break;
                }
            }
        }
        /// <summary>
        /// Begins a round: puts the diver's state back on the plane, draws a new wind, resets
        /// spikes and pteranodons and clears the landing bonuses, adds 1 to the landing chain, and
        /// moves up a level after three landings. It also marks the game as resumable.
        /// </summary>
        private void Start()
        {
            // Vamos a empezar el juego
            this.state = GameState.ON_PLANE;
            // A new wind each round, from -0.10 to 0.09.
            this.wind = random.Next(-10, 10) / 100.0f;
            this.spikesUp = false;
            this.spikesTimeout = this.spikesTime;
            if (this.pteron != null)
            {
                this.pteron.reset();
            }
            if (this.pteron2 != null)
            {
                this.pteron2.reset();
            }
            this.centerPoints = 0;
            this.heightPoints = 0;
            this.worldPoints = 0;
            // The chain grows before the jump is made, so the first jump of a game already scores
            // ×1, and a death resets it to 0.
            this.multiplier++;
            // Moving up here, not at landing, keeps the third landing's result screen on the old
            // level and world.
            if (this.jumps >= 3)
            {
                this.riseLevel();
                this.jumps = 0;
            }
            this.previousState = true;
        }
        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        /// <summary>
        /// Called when the screen is serialised. It saves the game when one can be resumed, and
        /// otherwise removes any old state file so it cannot be resumed later.
        /// </summary>
        public override void Serialize(Stream stream)
        {
            if (!this.gameFinished && this.previousState)
            {
                guardarEstado();
            }
            else if (this.myStore.FileExists("state"))
            {
                this.myStore.DeleteFile("state");
            }
            base.Serialize(stream);
        }

        /// <summary>
        /// Every DrawString overload draws black text 2 pixels down and right first as a shadow,
        /// and then the coloured text over it.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color,bool center)
        {
            if (center)
            {
                // Centring moves the text left by half its measured width, so position.X marks its
                // middle.
                int offset = (int)(font.MeasureString(text).X / 2);
                position.X -= offset;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color,float fontScale)
        {
            // The origin at half a line's height makes position the vertical middle of the first
            // line; fontScale scales both the shadow and the text.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black,
                                                 0f,new Vector2(0,font.LineSpacing/2),fontScale,SpriteEffects.None,5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color,0f,new Vector2(0,font.LineSpacing/2),fontScale,SpriteEffects.None,5);
        }
        /// <summary>
        /// Moves up one level: it works out the world (five levels each) and sets the floor size
        /// and platform speed for the level's place in its world. At level 46 it adds the ending
        /// bonus and saves, and then ChangeWorld applies the world's palette and hazards. reset
        /// calls this repeatedly to rebuild any level from level 1.
        /// </summary>
        private void riseLevel()
        {
            this.level++;
            // Levels 1–5 are world 1, 6–10 world 2, and so on up to 41–45 in world 9; level 46
            // gives world 10.
            this.world=((this.level-1)/5)+1;
            // Position within the world: levels 1, 2, 3 and 4 of a group give floors of 5, 4, 3
            // and 2 tiles, with the platform still. The fifth level (remainder 0) gets a 2-tile
            // floor that slides at 0.04 pixels per millisecond.
            int floorLevel = (level) % 5;
            if (floorLevel < 5)
            {
                this.platformOffset = 0;
                this.platformSpeed = 0;
                floorSize = 6 - floorLevel;
            }
            if (floorLevel == 0)
            {
                this.platformSpeed += 0.04f;
                this.floorSize = 2;
            }
            // Fin del juego
            if (this.level >= 46 && !gameFinished)
            {
                // The ending: the first screen lasts 5000 ms, and the score gains 100000 plus
                // 50000 per remaining life. For example, 2 lives add 200000. The record is saved
                // straight away.
                this.congratulationScreen=1;
                this.congratulationTimeout = 5000;
                this.world = 10;
                this.score += 100000;
                // Life bonus.
                score += lives * 50000;
                if (this.score > this.highScore)
                {
                    this.highScore = this.score;
                }
                // Finishing the game unlocks every world in the picker.
                if (this.world > this.bestWorld)
                {
                    this.bestWorld = this.world;
                }
                // Written before gameFinished is set, so the ending bonus is part of the saved
                // best score.
                guardarFichero();
                gameFinished = true;
                
            }
            // Nuevo mundo
            ChangeWorld(this.world);
        }
        /// <summary>
        /// Sets the palette and hazards for a world. Spike worlds restart the spike cycle; world 9
        /// adds one floor tile and sets a faster slide; world 10 is a still 3-tile island with
        /// world 1's look. A value outside 1–10 changes only the button colours.
        /// </summary>
        public void ChangeWorld(int world)
        {
            // This runs before the colours change, so the buttons keep the previous TextColor
            // until ReestructuraBotones is called again.
            ReestructuraBotones();
            switch (world)
            {
                case 1:
                    this.SkyColor = Color.CornflowerBlue;
                    this.PlaneColor = Color.Red;
                    this.IslandColor = Color.White;
                    this.WaterColor = Color.SeaGreen;         
                    this.CloudColor = Color.White;
                    this.TextColor = Color.Orange;
                    this.platformOffset = 0;
                    this.activePteron2 = false;
                    this.activePteron = false;
                    this.activeSpikes = false;
                    break;
                case 2:
                    this.SkyColor = Color.RoyalBlue;
                    this.PlaneColor = Color.Firebrick;
                    this.IslandColor = Color.SlateBlue;
                    this.WaterColor = Color.SeaGreen;
                    this.CloudColor = Color.PowderBlue;
                    this.TextColor = Color.Orange;
                    this.platformOffset = 0;
                    this.activePteron = true;
                    this.activePteron2 = false;
                    this.activeSpikes = false;
                    break;
                case 3:
                    this.SkyColor = Color.MidnightBlue;
                    this.PlaneColor = Color.Firebrick;
                    this.IslandColor = Color.CornflowerBlue;
                    this.WaterColor = Color.SeaGreen;
                    this.CloudColor = Color.CornflowerBlue;
                    this.TextColor = Color.White;
                    this.platformOffset = 0;
                    this.activePteron = false;
                    this.activePteron2 = true;
                    this.activeSpikes = false;
                    break;
                case 4:
                    this.SkyColor = Color.LightGray;
                    this.PlaneColor = Color.Orange;
                    this.IslandColor = Color.LightSteelBlue;
                    this.WaterColor = Color.SlateGray;
                    this.CloudColor = Color.White;
                    this.TextColor = Color.Orange;
                    this.platformOffset = 0;
                    this.activePteron = false;
                    this.activePteron2 = false;
                    this.activeSpikes = true;
                    // Spikes start down, with a full period before they first rise.
                    this.spikesTimeout = 2000;
                    this.spikesTime = 2000;
                    this.spikesUp = false;
                    break;
                case 5:
                    this.SkyColor = Color.LightGreen;
                    this.PlaneColor = Color.SlateGray;
                    this.IslandColor = Color.YellowGreen;
                    this.WaterColor = Color.Gold;
                    this.CloudColor = Color.Gold;
                    this.TextColor = Color.White;
                    this.platformOffset = 0;
                    this.activePteron = true;
                    this.activePteron2 = true;
                    this.activeSpikes = false;
                    this.spikesTimeout = 2000;
                    this.spikesTime = 2000;
                    this.spikesUp = false;
                    break;
                case 6:
                    this.SkyColor = Color.DarkGray;
                    this.PlaneColor = Color.Orange;
                    this.IslandColor = Color.SteelBlue;
                    this.WaterColor = Color.SlateGray;
                    this.CloudColor = Color.LightGray;
                    this.TextColor = Color.Orange;
                    this.platformOffset = 0;
                    this.activePteron = true;
                    this.activePteron2 = false;
                    this.activeSpikes = true;
                    this.spikesTimeout = 2000;
                    this.spikesTime = 2000;
                    this.spikesUp = false;
                    break;
                case 7:
                    this.SkyColor = Color.Indigo;
                    this.PlaneColor = Color.Yellow;
                    this.IslandColor = Color.SlateBlue;
                    this.WaterColor = Color.Red;
                    this.CloudColor = Color.MediumOrchid;
                    this.TextColor = Color.LightBlue;
                    this.platformOffset =0;
                    this.activePteron = false;
                    this.activePteron2 = true;
                    this.activeSpikes = true;
                    this.spikesTimeout = 2000;
                    this.spikesTime = 2000;
                    this.spikesUp = false;
                    break;
                case 8:
                    this.SkyColor = Color.Maroon;
                    this.PlaneColor = Color.Orange;
                    this.IslandColor = Color.IndianRed;
                    this.WaterColor = Color.Gold;
                    this.CloudColor = Color.Gold;
                    this.TextColor = Color.White;
                    this.platformOffset = 0;
                    this.activePteron = true;
                    this.activePteron2 = true;
                    this.activeSpikes = true;
                    this.spikesTimeout = 2000;
                    this.spikesTime = 2000;
                    this.spikesUp = false;
                    break;
                case 9:
                    this.SkyColor = Color.Black;
                    this.PlaneColor = Color.White;
                    this.IslandColor = Color.White;
                    this.WaterColor = Color.White;
                    this.CloudColor = Color.White;
                    this.TextColor = Color.Red;
                    this.platformOffset = 0;
                    // World 9 also shortens the spike period to 1500 ms.
                    this.spikesTimeout = 1500;
                    this.spikesTime = 1500;
                    this.activePteron = true;
                    this.activeSpikes = true;
                    this.activePteron2 = true;
                    // Adds to the size riseLevel just set. For example, level 45's 2-tile floor
                    // becomes 3 tiles, and it slides at 0.1 instead of 0.04.
                    this.floorSize++; // Un poquitin más de suelo
                    this.platformSpeed = 0.1f;
                    break;
                // Reached at level 46 and while the ending screens cycle.
                case 10:
                    this.SkyColor = Color.CornflowerBlue;
                    this.PlaneColor = Color.Red;
                    this.IslandColor = Color.White;
                    this.WaterColor = Color.SeaGreen;
                    this.CloudColor = Color.White;
                    this.TextColor = Color.Orange;
                    this.platformOffset = 0;
                    this.activePteron2 = false;
                    this.activePteron = false;
                    this.activeSpikes = false;
                    this.floorSize = 3;
                    this.platformSpeed = 0;
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the game at a given level: it starts from world 1 and level 1 defaults, then
        /// calls riseLevel once for each level above 1, so the world, floor and hazards match. For
        /// example, reset(11) moves up ten times and ends in world 3. With a resumable game, the
        /// lives, score, jumps and chain loaded from the state file are kept.
        /// </summary>
        public void reset(int initialLevel)
        {
            this.wind = random.Next(-10, 10) / 100.0f;
            this.platformSpeed = 0;
            this.platformOffset = 0;
            this.platformDirection = 1;
            // Level 1's floor: five tiles fill the screen width.
            this.floorSize = 5;
            // Fresh values only when nothing is being resumed.
            if (!this.previousState)
            {
                this.lives = 3;
                this.score = 0;
                this.jumps = 0;
                this.multiplier = 0;
            }
            this.world = 1;
            this.SkyColor = Color.CornflowerBlue;
            this.PlaneColor = Color.Red;
            this.IslandColor = Color.White;
            this.WaterColor = Color.SeaGreen;
            this.CloudColor = Color.White;
            this.TextColor = Color.Orange;
            this.activePteron = false;
            this.activePteron2 = false;
            this.activeSpikes = false;
            // Cleared before the level-up loop, so replaying up to level 46 would go through the
            // ending again.
            this.gameFinished = false;
            this.level = 1;
            for (int i = 1; i < initialLevel; i++)
            {
                this.riseLevel();
            }
            
        }
        /// <summary>
        /// Every sound goes through here so the soundOn flag can mute it; Play restarts from the
        /// instance's current state.
        /// </summary>
        private void playSound(SoundEffectInstance sound)
        {
            if (this.soundOn)
            {
                sound.Play();
            }
        }
        /// <summary>
        /// Fills a bounding box's X–Y rectangle in white, for seeing collision boxes; it must be
        /// called between Begin and End of the sprite batch.
        /// </summary>
        private void drawBB(BoundingBox bb)
        {
            this.ScreenManager.SpriteBatch.Draw(this.cuadradoBlanco,
                                                new Rectangle((int)bb.Min.X,(int)bb.Min.Y,(int)bb.Max.X-(int)bb.Min.X,(int)bb.Max.Y-(int)bb.Min.Y),Color.White);
        }
        /// <summary>
        /// The record file has three lines: high score, best world and a constant "1".
        /// cargarFichero reads only the first two.
        /// </summary>
        private void crearFichero()
        {
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream("record", FileMode.Create, this.myStore));
            writer.WriteLine("0");
            writer.WriteLine("1");
            writer.WriteLine("1");
            writer.Close();
        }

        private void guardarFichero()
        {
            // FileMode.Create replaces the whole file each time.
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream("record", FileMode.Create, this.myStore));
            writer.WriteLine(this.highScore.ToString());
            writer.WriteLine(this.bestWorld.ToString());
            writer.WriteLine("1");
            writer.Close();
        }

        /// <summary>
        /// Reads the high score and best world from the record file. A line that does not parse
        /// leaves that value at 0, and the best world only ever goes up. It uses its own store
        /// handle, so it can run before myStore is set. The file must exist, or opening it fails
        /// before the try block.
        /// </summary>
        public void cargarFichero()
        {
            string token;
            IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication();
            StreamReader reader = null;
            reader = new StreamReader(new IsolatedStorageFileStream("record", FileMode.Open, myStore));
            try
            {
                token = reader.ReadLine();
                if (token != "")
                {
                    // TryParse sets highScore to 0 when the text is not a number.
                    float.TryParse(token, out this.highScore);
                }
                token = reader.ReadLine();
                int auxW=0;
                if (token != "")
                {
                    int.TryParse(token, out auxW);
                }
                // A value of 0 from a bad line never lowers the starting best world of 1.
                if (auxW > this.bestWorld)
                {
                    this.bestWorld = auxW;
                }
            }
            catch (SystemException)
            {
                // Me da igual continuo 
                this.highScore = 0;
            }
            // This is reached after the catch too, so the reader is closed either way.
            reader.Close();
        }
        /// <summary>
        /// Writes the five-line state file (level, score, lives, jumps, landing chain) that
        /// cargarEstado reads back in the same order.
        /// </summary>
        private void guardarEstado()
        {
            // Continue resumes from this level.
            previousLevel = level;
            // A jump already begun starts again on resume, and Start counts it in the row again.
            if (this.state == GameState.ON_PLANE || this.state == GameState.JUMPING)
            {
                this.multiplier--;
            }
            // Float score and ints are written with ToString, one per line.
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream("state", FileMode.Create, this.myStore));
            writer.WriteLine(this.level.ToString());
            writer.WriteLine(this.score.ToString());
            writer.WriteLine(this.lives.ToString());
            writer.WriteLine(this.jumps.ToString());
            writer.WriteLine(this.multiplier.ToString());
            writer.Close();
        }

        /// <summary>
        /// Loads a saved game from the state file, line by line in guardarEstado's order. Any empty
        /// line marks the save as not resumable. A line that fails to parse leaves that value at 0,
        /// and previousState stays true.
        /// </summary>
        public void cargarEstado()
        {
            string token;
            IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication();
            StreamReader reader = null;
       
            reader = new StreamReader(new IsolatedStorageFileStream("state", FileMode.Open, myStore));
            try
            {
                // Assumed resumable until a blank line or an exception says otherwise.
                this.previousState = true;
                token = reader.ReadLine();
                if (token != "")
                {
                    // The level goes into both previousLevel, which LoadAssets resumes from, and
                    // level.
                    int.TryParse(token, out previousLevel);
                    this.level = this.previousLevel;
                }
                else
                {
                    this.previousState = false;
                }

                // Score, lives, jumps and the chain are read straight into the live fields, and
                // reset keeps them because previousState is true.
                token = reader.ReadLine();
                if (token != "")
                {
                    float.TryParse(token, out score);
                }
                else
                {
                    this.previousState = false;
                }
                token = reader.ReadLine();
                if (token != "")
                {
                    int.TryParse(token, out this.lives);
                }
                else
                {
                    this.previousState = false;
                }
                token = reader.ReadLine();
                if (token != "")
                {
                    int.TryParse(token, out this.jumps);
                }
                else
                {
                    this.previousState = false;
                }
                token = reader.ReadLine();
                if (token != "")
                {
                    int.TryParse(token, out this.multiplier);
                }
                else
                {
                    this.previousState = false;
                }
            }
            catch (SystemException)
            {
                // Me da igual continuo 
                this.previousState = false;
            }
            reader.Close();
        }
        /// <summary>
        /// Menu buttons work as press-then-release. A fresh touch presses the button under it, and
        /// lifting the finger while the last touch is still inside that button triggers it; any
        /// other release just unpresses it. The button's LevelNumber picks the action: 0 new game,
        /// 1 continue, 2 info.
        /// </summary>
        private void HandleInputMenu(InputState input)
        {
            if (input.TouchState.LongCount()>0)
            {
                this.lastTouchPosition=input.TouchState.Last().Position;
                // Only the first frame of a touch can press a button, so a finger still down from
                // the previous screen does nothing here.
                if (this.pressedButton==null && !this.fingerDownPast)
                {
                    foreach (var button in buttonListMenu)
                    {
                        if (button.CheckBounds(this.lastTouchPosition) && !button.IsPressed)
                        {
                            button.FingerDown();
                            if (this.pressedButton != null)
                            {
                                this.pressedButton.FingerUp();
                            }
                            this.pressedButton = button;
                        }
                    }
                }
            }
            else
                if (input.TouchState.LongCount()==0 && this.pressedButton!=null && this.pressedButton.IsPressed
                    && this.pressedButton.CheckBounds(this.lastTouchPosition))
                {
                    // Unpress first; pressedButton is cleared after the action.
                    this.pressedButton.FingerUp();
                    switch (this.pressedButton.LevelNumber)
                    {
                        case 0:
                            // Once a world beyond the first has been reached, NEW GAME opens the
                            // world picker; otherwise it goes straight to the instructions.
                            if (this.bestWorld > 1)
                            {
                                ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = false;
                                this.state = GameState.NEW_GAME;
                                this.ChangeWorld(1);
                                this.reset(1);
                                this.ReestructuraBotones();
                                this.diver.Reset();
                            }
                            else
                            {
                                ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = false;
                                // A new game from world 1: previousState is cleared before reset,
                                // so lives, score and chain start fresh.
                                this.state = GameState.INSTRUCTIONS;
                                this.previousState = false; // Empezará un juego nuevo no uno anterior
                                this.ChangeWorld(1);
                                this.reset(1);
                                this.diver.Reset();
                                this.ReestructuraBotones();
                            }
                            
                            break;
                        case 1:
                            ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = false;
                            // Rebuilds the saved level from level 1 with the loaded lives and
                            // score, then Start puts the diver on the plane. The chain was lowered
                            // by one when saving mid-jump, so the increment in Start leaves it
                            // unchanged.
                            reset(previousLevel); // Tengo que resetear el mundo o pillará el que estaba escogido
                            this.ReestructuraBotones();
                            this.diver.Reset();
                            Start();
                            break;
                        // Opening the info page also hides the banner ad.
                        case 2:
                            ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = false;
                            state = GameState.INFO;
                            this.diver.Reset();
                            break;
                        default:
                            break;
                    }
                    this.pressedButton = null;
                }
                else
                {
                    // Released outside the button, or with nothing pressed: clear any press
                    // without acting.
                    if (this.pressedButton != null)
                    {
                        this.pressedButton.FingerUp ();
                        this.pressedButton = null;
                    }
                }
        }

        /// <summary>
        /// World picker, with the same press-then-release scheme as the menu, except that a touch
        /// sliding onto a button can also press it. Button 0 starts the chosen world, and button 1
        /// moves to the next unlocked world.
        /// </summary>
        private void HandleInputNewGame(InputState input)
        {
            if (input.TouchState.LongCount()>0)
            {
                this.lastTouchPosition=input.TouchState.Last().Position;
                if (this.pressedButton==null)
                {
                    foreach (var button in buttonListNewGame)
                    {
                        if (button.CheckBounds(this.lastTouchPosition) && !button.IsPressed)
                        {
                            button.FingerDown();
                            if (this.pressedButton != null)
                            {
                                this.pressedButton.FingerUp();
                            }
                            this.pressedButton = button;
                        }
                    }
                }
            }
            else
                if (input.TouchState.LongCount()==0 && this.pressedButton!=null && this.pressedButton.IsPressed &&this.pressedButton.CheckBounds(this.lastTouchPosition))
                {
                    this.pressedButton.FingerUp();
                    switch (this.pressedButton.LevelNumber)
                    {
                        case 0:// Empezar juego
                            // Instrucciones
                            ((SkyDiverGame)this.ScreenManager.Game).bannerAd.Visible = false;
                            this.state = GameState.INSTRUCTIONS;
                            this.previousState = false; // Empezará un juego nuevo no uno anterior
                            // First level of the chosen world: world 3 gives (3-1)*5+1 = 11.
                            // previousState is cleared first, so the game starts with 3 lives and
                            // 0 score.
                            reset((world-1)*5+1);
                            this.diver.Reset();
                            this.ReestructuraBotones();
                            break;
                        case 1:// Cambiar de mundo
                            // The cursor goes back to world 1 after world 9 or after the best
                            // world reached. For example, with bestWorld 3, it runs 1, 2, 3, 1.
                            world++;
                            if (world > 9 || world>this.bestWorld)
                            {
                                world = 1;
                            }
                            // Same first-level formula written another way (world 3 gives 11). The
                            // scene is rebuilt so the picker shows that world's island and
                            // colours.
                            this.reset(world*5 - 4);
                            this.ChangeWorld(world);
                            this.diver.Reset();
                            this.ReestructuraBotones();
                            break;
                        default:
                            break;
                    }
                    this.pressedButton = null;
                }
                else
                {
                    if (this.pressedButton != null)
                    {
                        this.pressedButton.FingerUp ();
                        this.pressedButton = null;
                    }
                }
        }

        /// <summary>
        /// Info page, with the same press-then-release handling as the world picker. Each button's
        /// LevelNumber picks an action: the credits page, or one of the phone tasks for rating the
        /// app, marketplace searches, a web page, or email.
        /// </summary>
        private void HandleInputInfo(InputState input)
        {
            if (input.TouchState.LongCount() > 0)
            {
                this.lastTouchPosition = input.TouchState.Last().Position;
                if (this.pressedButton == null)
                {
                    foreach (var button in buttonListInfo)
                    {
                        if (button.CheckBounds(this.lastTouchPosition) && !button.IsPressed)
                        {
                            button.FingerDown();
                            if (this.pressedButton != null)
                            {
                                this.pressedButton.FingerUp();
                            }
                            this.pressedButton = button;
                        }
                    }
                }
            }
            else
                if (input.TouchState.LongCount() == 0 && this.pressedButton != null && this.pressedButton.IsPressed && this.pressedButton.CheckBounds(this.lastTouchPosition))
                {
                    this.pressedButton.FingerUp();
                    switch (this.pressedButton.LevelNumber)
                    {
                        // The only choice that stays inside the game.
                        case 0: //Credits
                            state = GameState.CREDITS;
                            break;
                        // Opens the phone's marketplace review page for this app.
                        case 1://Rate
                            Microsoft.Phone.Tasks.MarketplaceReviewTask reviewTask = new Microsoft.Phone.Tasks.MarketplaceReviewTask();
                            reviewTask.Show();
                            break;
                        // Both searches open the marketplace with a fixed search term.
                        case 2://More Pixel Series
                            Microsoft.Phone.Tasks.MarketplaceSearchTask pixelSeriesSearch=new Microsoft.Phone.Tasks.MarketplaceSearchTask();
                            pixelSeriesSearch.SearchTerms = "Pixel Series";
                            pixelSeriesSearch.Show();
                            break;
                        case 3://More games from the studio
                            Microsoft.Phone.Tasks.MarketplaceSearchTask studioGamesSearch=new Microsoft.Phone.Tasks.MarketplaceSearchTask();
                            studioGamesSearch.SearchTerms = "Bluefin Studio";
                            studioGamesSearch.Show();
                            break;
                        // The web and social buttons open fixed addresses in the phone's browser.
                        case 4:// Webpage
                            Microsoft.Phone.Tasks.WebBrowserTask webTask = new Microsoft.Phone.Tasks.WebBrowserTask();
                            webTask.URL = "http://www.bluefinstudio.example";
                            webTask.Show();
                            break;
                        // Opens a new email with the recipient and subject already filled in.
                        case 5://Email
                            Microsoft.Phone.Tasks.EmailComposeTask emailComposer = new Microsoft.Phone.Tasks.EmailComposeTask();
                            emailComposer.To = "contact@bluefinstudio.example";
                            emailComposer.Subject = "Related to Sky Diver Classic";
                            emailComposer.Show();
                            break;
                        case 6://Facebook
                            Microsoft.Phone.Tasks.WebBrowserTask faceTask = new Microsoft.Phone.Tasks.WebBrowserTask();
                            faceTask.URL = "http://www.facebook.com/pages/Bluefin-Studio/000000000000000";
                            faceTask.Show();
                            break;
                        // Opens a new email with a subject and message body already filled in and
                        // no recipient, for the player to send to friends.
                        case 7://Recommend
                            Microsoft.Phone.Tasks.EmailComposeTask recommend =  new Microsoft.Phone.Tasks.EmailComposeTask();
                            recommend.Subject = "You have to play this!";
                            recommend.Body="Sky Diver Classic: It is (probably) the best game on phone ever!\n\n"
                                +"WP7 Link: http://social.zune.net/redirect?type=phoneApp&id=00000000-0000-0000-0000-000000000000"
                                    +" \n\n iPhone Link: http://itunes.apple.com/us/app/sky-diver-classic/id000000000?l=en&ls=1&mt=8";
                            recommend.Show();
                            break;
                        default:
                            break;
                    }
                    this.pressedButton = null;
                }
                else
                {
                    if (this.pressedButton != null)
                    {
                        this.pressedButton.FingerUp ();
                        this.pressedButton = null;
                    }
                }
        }

        /// <summary>
        /// The credits page has no buttons, so there is nothing to handle; Back is dealt with in
        /// HandleInput.
        /// </summary>
        private void HandleInputCredits(InputState input)
        {
        }

        /// <summary>
        /// Draws the logo tinted with TextColor, a byline under it and a version label near the top
        /// right; the menu, world picker and credits pages share it.
        /// </summary>
        private void DrawLogo()
        {
            this.ScreenManager.SpriteBatch.Draw(this.logo, new Vector2(70,120),this.TextColor);
            DrawString(this.hudFont, "by BLUEFIN STUDIO" ,new Vector2(240,240),this.TextColor,true);
            DrawString(this.hudFont, "v1.3" ,new Vector2(440,85),this.TextColor,true);
        }

        /// <summary>
        /// Title menu: logo, best score and the three menu buttons. ReestructuraBotones decides
        /// whether CONTINUE GAME is visible.
        /// </summary>
        private void DrawMenu(GameTime gameTime)
        {
            DrawLogo ();
            DrawString(this.hudFont, "Best Score: " + highScore ,new Vector2(240,300),this.TextColor,true);
    
            foreach (var button in buttonListMenu)
            {
                button.Draw(gameTime);
            }
        }

        /// <summary>
        /// World picker, drawn like the menu with its START and CHANGE WORLD buttons; the world
        /// being picked shows through the scene behind it.
        /// </summary>
        private void DrawNewGame(GameTime gameTime)
        {

            DrawLogo ();
            DrawString(this.hudFont, "Best Score: " + highScore ,new Vector2(240,300),this.TextColor,true);

            foreach (var button in buttonListNewGame)
            {
                button.Draw(gameTime);
            }
        }

        /// <summary>
        /// Info page: the button stack and two captions. The second caption sits between the button
        /// at y 350 and the one at y 500.
        /// </summary>
        private void DrawInfo(GameTime gameTime)
        {

            foreach (var button in buttonListInfo)
            {
                button.Draw(gameTime);
            }
            DrawString(this.hudFont, "Contact / Follow us:" ,new Vector2(240,590),this.TextColor,true);
            DrawString(this.hudFont, "Available on iPhone too!" ,new Vector2(240,450),this.TextColor,true);
        }

        /// <summary>
        /// Credits page: the logo with fixed lines of text below it, centred on X 240.
        /// </summary>
        private void DrawCredits(GameTime gameTime)
        {
            DrawLogo ();
            DrawString(this.hudFont, "DESIGN, ART & CODE:" ,new Vector2(240,350),this.TextColor,true);
            DrawString(this.hudFont, "Pablo Serrano" ,new Vector2(240,400),this.TextColor,true);
            DrawString(this.hudFont, "Dedicated to Daniel:" ,new Vector2(240,480),this.TextColor,true);
            DrawString(this.hudFont, "Good luck in London!" ,new Vector2(240,530),this.TextColor,true);
            DrawString(this.hudFont, "THANKS FOR PLAYING!" ,new Vector2(240,610),this.TextColor,true);
            DrawString(this.hudFont, "www.bluefinstudio.example" ,new Vector2(240,750),this.TextColor,true);
            
        }

        /// <summary>
        /// Builds the three title menu buttons at y 400, 500 and 600. Their LevelNumber values 0, 1
        /// and 2 are what HandleInputMenu switches on, and index 1 (continue) is the one
        /// ReestructuraBotones hides.
        /// </summary>
        private void LoadMenuAssets()
        {
            this.buttonListMenu = new List<Button>();
            Button tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 0, this.TextColor, new Vector2(0, 400));
            tmp.Text = "NEW GAME";
            this.buttonListMenu.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 1, this.TextColor, new Vector2(0, 500));
            tmp.Text = "CONTINUE GAME";
            this.buttonListMenu.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 2, this.TextColor, new Vector2(0, 600));
            tmp.Text = "INFO";
            this.buttonListMenu.Add(tmp);
        }
        /// <summary>
        /// Builds the eight info page buttons: four text buttons stacked from y 50, a text button
        /// at y 500, and three icon buttons with no text along y 640. Each button's number, 0 to 7,
        /// matches a case in HandleInputInfo.
        /// </summary>
        private void LoadInfoAssets()
        {
            this.buttonListInfo = new List<Button>();
            Button tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 0, this.TextColor, new Vector2(0, 50));
            tmp.Text = "CREDITS";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 1, this.TextColor, new Vector2(0, 150));
            tmp.Text = "RATE THIS GAME";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 2, this.TextColor, new Vector2(0, 250));
            tmp.Text = "MORE PIXEL SERIES";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 3, this.TextColor, new Vector2(0, 350));
            tmp.Text = "MORE BLUEFIN STUDIO";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonIETexture, this.hudFont, 4, this.TextColor, new Vector2(64, 640));
            tmp.Text = "";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonMailTexture, this.hudFont, 5, this.TextColor, new Vector2(211.5f, 640));
            tmp.Text = "";
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonFacebookBorderTexture, this.hudFont, 6, this.TextColor, new Vector2(359, 640));
            tmp.Text = "";
            // The seventh button is built with a border texture, and its picture is set here as a
            // separate background texture.
            tmp.backGroundTexture = buttonFacebookTexture;
            this.buttonListInfo.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 7, this.TextColor, new Vector2(0, 500));
            tmp.Text = "TELL YOUR FRIENDS!";
            this.buttonListInfo.Add(tmp);
        }
        /// <summary>
        /// Builds the world picker's two buttons; index 1 (CHANGE WORLD) is the one
        /// ReestructuraBotones shows or hides.
        /// </summary>
        private void LoadNewGameAssets()
        {
            this.buttonListNewGame = new List<Button>();
            Button tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 0, this.TextColor, new Vector2(0, 400));
            tmp.Text = "START";
            this.buttonListNewGame.Add(tmp);
            tmp = new Button((SkyDiverGame)this.ScreenManager.Game, this.ScreenManager.SpriteBatch,
                         this.buttonBorderTexture, this.hudFont, 1, this.TextColor, new Vector2(0, 500));
            tmp.Text = "CHANGE WORLD";
            this.buttonListNewGame.Add(tmp);
        }
        /// <summary>
        /// Brings the buttons into line with the game's state: it recolours all three lists and the
        /// banner border to TextColor, shows CONTINUE GAME only when a game can be resumed, and
        /// shows CHANGE WORLD only after a world beyond the first has been reached. The lists must
        /// already exist, so it can run only after LoadAssets has built them.
        /// </summary>
        private void ReestructuraBotones()
        {
            foreach (var button in buttonListInfo)
            {
                button.color = this.TextColor;
            }
            foreach (var button in buttonListMenu)
            {
                button.color = this.TextColor;
            }
            foreach (var button in buttonListNewGame)
            {
                button.color = this.TextColor;
            }
            ((SkyDiverGame)ScreenManager.Game).bannerAd.BorderColor = this.TextColor;
            // Index 1 of the menu list is CONTINUE GAME, as LoadMenuAssets builds it.
            if (this.previousState)
            {
                this.buttonListMenu[1].Visible = true;
            }
            else
            {
                this.buttonListMenu[1].Visible = false;
            }
            // Index 1 of the world picker list is CHANGE WORLD.
            if (this.bestWorld != 1)
            {
                this.buttonListNewGame[1].Visible = true;
            }
            else
            {
                this.buttonListNewGame[1].Visible = false;
            }
        }
        
    }
}
