/*
 * Holds one shared instance each of a game's helper components and exposes helpers for reflection,
 * assembly attributes, aspect ratios and random values. Utility.Game must be assigned first: the
 * lazy getters pass the private game field to constructors, and the service helpers call
 * game.Services directly. Most component getters create their object on first read and add it to
 * Game.Components without registering a service. Each setter removes the previous service entry
 * and registers a wrapper for the new instance, so replacing a component goes through the setter.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UtilityLib
{
    public static class Utility
    {
        public static String FontFile = "Font";

        //Need to change this field to your Storage Name you use for scoring..etc..
        public static String ContainerName = "Avatar Karate";

        //Putting the audio engine file in a string so we can easily match up the path
        public static string audioEngineFile = @"Content\Sound\avatar_karate.xgs";

        //Putting the wave bank file in a string so we can easily match up the path
        public static string waveBankFile = @"Content\Sound\Wave Bank.xwb";

        //Putting the soundBank bank file in a string so we can easily match up the path
        public static string soundBankFile = @"Content\Sound\Sound Bank.xsb";

        //Private XboxManger object
        static XboxManger xboxManger;



        //static variables
        private static SoundSystem soundSystem = null;
        /// <summary>
        /// Set only through the Game property; null until then, which the Game getter turns into an
        /// initialization error.
        /// </summary>
        private static Game game = null;
        private static InputState inputState = null;
        private static FrameRateCounter frameRateCounter = null;

        private static GraphicsDevice graphicsDevice = null;
        private static GraphicsDeviceManager deviceManager = null;
        private static VectorRenderer vectorRenderer = null;
        private static Camera camera = null;

        static RumbleComponent rumbleComponent;

        //Public XboxManger Object that creates the object the first time
        //through and then defaults to returning the private object.
        public static XboxManger XboxManger
        {
            get
            {
                // The new manager receives the raw game field; it is the Game property on the next
                // line that checks whether Utility.Game has been set.
                if (xboxManger == null)
                {
                    xboxManger = new XboxManger(game, ContainerName);
                    Game.Components.Add(xboxManger);
                }
                return xboxManger;
            }
            set
            {
                // The old entry is removed first because GameServiceContainer.AddService throws
                // when the same service type is already registered.
                if (xboxManger != null)
                {
                    RemoveService<XboxMangerService>();
                }
                xboxManger = value;
                AddService<XboxMangerService>(new XboxMangerService(xboxManger));
            }
        }


        //Public SoundSystem object that creates the object the first time
        //through and then defaults to returning the private object.
        public static SoundSystem SoundSystem
        {
            get
            {
                if (soundSystem == null)
                {
                    soundSystem = new SoundSystem(game);
                    Game.Components.Add(soundSystem);
                }
                return soundSystem;
            }
            set
            {
                if (soundSystem != null)
                {
                    RemoveService<SoundSystemService>();
                }
                soundSystem = value;
                AddService<SoundSystemService>(new SoundSystemService(soundSystem));

            }
        }

        //Public RumbleComponent object that creates the object the first time
        //through and then defaults to returning the private object.
        public static RumbleComponent RumbleComponent
        {
            get
            {
                if (rumbleComponent == null)
                {
                    rumbleComponent = new RumbleComponent(game);
                    Game.Components.Add(rumbleComponent);
                }
                return rumbleComponent;
            }
            set
            {
                if (rumbleComponent != null)
                {
                    RemoveService<RumbleComponentService>();
                }
                rumbleComponent = value;
                AddService<RumbleComponentService>(new RumbleComponentService(rumbleComponent));
            }
        }



        /// <summary>
        /// Boxes o once so that FieldInfo.SetValue changes that boxed copy, then unboxes it back
        /// into the ref argument; passing an unboxed struct would only change a temporary copy.
        /// Only instance non-public fields declared on the runtime type are found. An unknown name
        /// does nothing, and a null o throws on GetType.
        /// </summary>
        public static void SetPrivateMemberValueType<TObjectType, TValueType>(ref TObjectType o, string variableName, TValueType Value)
        {
            Type type;
            type = o.GetType();

            FieldInfo field = type.GetField(variableName, BindingFlags.Instance | BindingFlags.NonPublic);


            if (field != null)
            {
                object boxed = o;
                field.SetValue(boxed, Value);
                o = (TObjectType)boxed;
            }
        }

        /// <summary>
        /// Writes straight to the object o refers to, so the change is visible to anyone holding a
        /// reference to it. An unknown field name does nothing.
        /// </summary>
        public static void SetPrivateMemberRefType<TObjectType, TValueType>(ref TObjectType o, string variableName, TValueType Value)
        {
            Type type;
            type = o.GetType();

            FieldInfo field = type.GetField(variableName, BindingFlags.Instance | BindingFlags.NonPublic);

            if (field != null)
            {
                field.SetValue(o, Value);
            }
        }

      

        /// <summary>
        /// The public static fields of an enum type are its members, so each one is read with a
        /// null target and cast to T. A non-enum T gives an empty list.
        /// </summary>
        public static System.Collections.Generic.List<T> GetValuesList<T>()
        {
            Type type = typeof(T);
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            if (type.IsEnum)
            {
                FieldInfo[] values = type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (FieldInfo value in values)
                {
                    list.Add((T)value.GetValue(null));
                }
            }
            return list;
        }



        /// <summary>
        /// Same enumeration as GetValuesList, but a non-enum T returns null instead of an empty
        /// array; for an enum with members A and B the array has length 2.
        /// </summary>
        public static T[] GetValuesArray<T>()
        {
            Type type = typeof(T);
            T[] array = null;
            if (type.IsEnum)
            {
                FieldInfo[] values = type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                array = new T[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    array[i] = (T)values[i].GetValue(null);
                }
            }
            return array;
        }

        /// <summary>
        /// The getter throws with setup instructions while no game is set; the setter registers a
        /// GameService wrapper so other code can find the game through its services.
        /// </summary>
        public static Game Game
        {
            get
            {
                if (game == null)
                {
                    throw new Exception("Initialize Utility Library with Utility.Game = game;");
                }
                return game;
            }
            set
            {
                if (game != null)
                {
                    RemoveService<GameService>();
                }
                game = value;
                AddService<GameService>(new GameService(game));
            }
        }


        /// <summary>
        /// GetExecutingAssembly is the assembly containing this code, so the product text comes
        /// from this library's attributes, not the game's. The text is "-1" when no
        /// AssemblyProductAttribute is present. Calling this reads DebugConsole, which creates and
        /// adds the console if none exists yet.
        /// </summary>
        public static string ReadSvnInformation()
        {
            string svnInformation = "-1";

            // read the SVN info written to AssemblyProduct. This is the easiest and most compatible way to 
            // get this information at compile time

            object[] productAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), true);
            if (productAttributes.Length > 0)
            {
                AssemblyProductAttribute productAttribute = (productAttributes[0] as AssemblyProductAttribute);
                svnInformation = productAttribute.Product;
            }

            svn = svnInformation;

            // The handler reads the svn field when the command runs, so any later assignment to
            // svn is what gets printed.
            DebugConsole.BindCommandHandler("show_svn", (time, args) =>
            {
                DebugConsole.PrintToConsole(svn);
            });
            return svnInformation;
        }

        /// <summary>
        /// Filled by ReadSvnInformation and printed by the show_svn console command.
        /// </summary>
        public static string svn;

        /// <summary>
        /// Like ReadSvnInformation, this reads this library's assembly; it returns an empty string
        /// when no GuidAttribute is present.
        /// </summary>
        public static string ReadGuidInformation()
        {
            string guidLine = string.Empty;

            object[] GUIDAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false);

            if (GUIDAttributes.Length > 0)
            {
                guidLine = ((GuidAttribute)GUIDAttributes[0]).Value;
            }

            return guidLine;
        }


        static DebugConsole debugConsole;

        public static DebugConsole DebugConsole
        {
            get
            {
                if (debugConsole == null)
                {
                    debugConsole = new DebugConsole(game);
                    Game.Components.Add(debugConsole);
                }
                return debugConsole;
            }
            set
            {
                if (debugConsole != null)
                {
                    RemoveService<DebugConsoleService>();
                }
                debugConsole = value;
                AddService<DebugConsoleService>(new DebugConsoleService(debugConsole));
            }
        }

        public static InputState InputState
        {
            get
            {
                if (inputState == null)
                {
                    inputState = new InputState(game);
                    // Reads the InputState property rather than the field; this does not recurse,
                    // because the field was assigned on the line before and the getter returns it.
                    Game.Components.Add(InputState);
                }
                return inputState;
            }
            set
            {
                if (inputState != null)
                {
                    RemoveService<InputService>();
                }
                inputState = value;
                AddService<InputService>(new InputService(inputState));
            }
        }

        public static FrameRateCounter FrameRateCounter
        {
            get
            {
                if (frameRateCounter == null)
                {
                    frameRateCounter = new FrameRateCounter(game);
                    Game.Components.Add(frameRateCounter);
                }
                return frameRateCounter;
            }
            set
            {
                if (frameRateCounter != null)
                {
                    RemoveService<FrameRateCounterService>();
                }
                frameRateCounter = value;
                AddService<FrameRateCounterService>(new FrameRateCounterService(frameRateCounter));
            }
        }

        /// <summary>
        /// Cached on first read from the device manager and never looked up again.
        /// </summary>
        public static GraphicsDevice GraphicsDevice
        {
            get
            {
                if (graphicsDevice == null)
                {
                    graphicsDevice = GraphicsDeviceManager.GraphicsDevice;
                }
                return graphicsDevice;
            }
        }
        public static GraphicsDeviceManager GraphicsDeviceManager
        {
            get
            {
                if (deviceManager == null)
                {
                    // The graphics device manager registers itself as IGraphicsDeviceService, so
                    // it is looked up under that interface and cast to the concrete type.
                    deviceManager = GetService<IGraphicsDeviceService, GraphicsDeviceManager>();
                }
                return deviceManager;
            }
        }

        /// <summary>
        /// For a 1280 by 720 client area this gives 1280 / 720 ≈ 1.78; a zero height gives infinity
        /// or NaN from float division.
        /// </summary>
        public static float GetWindowAspectRatio(GameWindow gameWindow)
        {
            return ((float)gameWindow.ClientBounds.Width) / ((float)gameWindow.ClientBounds.Height);
        }

        public static float GetViewportAspectRatio()
        {
            return Utility.GraphicsDevice.Viewport.AspectRatio;
        }

        /// <summary>
        /// These helpers use the raw game field, so calling them before Utility.Game is set throws
        /// a NullReferenceException rather than the setup message.
        /// </summary>
        public static void RemoveService<TInterface>()
        {
            game.Services.RemoveService(typeof(TInterface));
        }
        public static void AddService<TInterface>(object service)
        {
            game.Services.AddService(typeof(TInterface), service);
        }
        public static TInterface GetService<TInterface>()
        {
            return (TInterface)game.Services.GetService(typeof(TInterface));
        }
        /// <summary>
        /// Looks the service up by TInterface and casts the result to TRet, for services registered
        /// under an interface but used through their concrete type.
        /// </summary>
        public static TRet GetService<TInterface, TRet>()
        {
            return (TRet)game.Services.GetService(typeof(TInterface));
        }

        public static VectorRenderer VectorRenderer
        {
            get
            {
                if (vectorRenderer == null)
                {
                    // Assigns through the property, so unlike the component getters, lazy creation
                    // here also registers a VectorRendererService; the renderer is not added to
                    // Game.Components.
                    VectorRenderer = new VectorRenderer();
                }
                return vectorRenderer;
            }
            set
            {
                if (vectorRenderer != null)
                {
                    RemoveService<VectorRendererService>();
                }
                vectorRenderer = value;
                AddService<VectorRendererService>(new VectorRendererService(vectorRenderer));
            }
        }

        /// <summary>
        /// Extension method on GraphicsDevice; the parameter name hides the static GraphicsDevice
        /// property inside this method.
        /// </summary>
        public static VertexDeclaration CreateDeclaration(this GraphicsDevice GraphicsDevice, VertexElement[] elems)
        {
            return new VertexDeclaration(GraphicsDevice, elems);
        }

        public static Camera Camera
        {
            get
            {
                if (camera == null)
                {
                    // Goes through the setter, so the first read also registers a CameraService.
                    Camera = new Camera();
                }
                return camera;
            }
            set
            {
                if (camera != null)
                {
                    RemoveService<CameraService>();
                }
                camera = value;
                AddService<CameraService>(new CameraService(camera));
            }
        }
        /// <summary>
        /// One generator shared by every random helper and exposed through the Random property.
        /// </summary>
        static Random random = new Random();


        public static Random Random
        {
            get { return random; }
        }

        public static float RandomBetween(float minimum, float maximum)
        {
            // NextDouble lies in [0, 1), so the result lies in [minimum, maximum); for 2 and 6
            // with a draw of 0.25 the result is 2 + 0.25 × 4 = 3.
            return minimum + (float)random.NextDouble() * (maximum - minimum);
        }
        public static Vector2 RandomDirection()
        {
            // A random angle over the full circle turned into a unit-length vector.
            float angle = RandomBetween(0, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        public static Vector2 RandomDirection(float minimumAngle, float maximumAngle)
        {
            // Angles are in degrees, and π/2 is subtracted so that 0 degrees gives (0, -1). For 90
            // and 90 the angle is 0 and the result is (1, 0).
            float angle = RandomBetween(MathHelper.ToRadians(minimumAngle), MathHelper.ToRadians(maximumAngle)) - (MathHelper.Pi / 2);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
