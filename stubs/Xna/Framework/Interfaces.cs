// Stand-in for XNA Framework 3.1: the component and device-service interfaces.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>
    /// XNA also declares EnabledChanged and UpdateOrderChanged events here; this stub declares
    /// neither.
    /// </summary>
    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        int DrawOrder { get; }
        bool Visible { get; }
        void Draw(GameTime gameTime);
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
        event EventHandler DeviceCreated;
    }

    public interface IGraphicsDeviceManager
    {
        bool BeginDraw();
        void CreateDevice();
        void EndDraw();
    }
}
