using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Animaciones
{
    /// <summary>
    /// A sprite sheet of frames anchoFrame wide and altoFrame tall: each row is one animation and
    /// each column one frame. Drawing advances the frame while it plays.
    /// </summary>
    class Animacion
    {
        Texture2D textura;
        string nombre;
        /// <summary>
        /// Seconds each frame is shown.
        /// </summary>
        float frameTime;
        bool isLooping;
        int altoFrame;
        int anchoFrame;

        int fila;
        int frameIndex;
        float tiempo;
        bool iniciada;

        public Animacion(Texture2D textura, string nombre, float frameTime, bool isLooping, int altoFrame, int anchoFrame)
        {
            this.textura = textura;
            this.nombre = nombre;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.altoFrame = altoFrame;
            this.anchoFrame = anchoFrame;
            this.fila = 0;
            Reset();
        }

        /// <summary>
        /// Plays the current row from its first frame.
        /// </summary>
        public void Play()
        {
            this.frameIndex = 0;
            this.tiempo = 0;
            this.iniciada = true;
        }

        /// <summary>
        /// Stops and goes back to the first frame.
        /// </summary>
        public void Reset()
        {
            this.frameIndex = 0;
            this.tiempo = 0;
            this.iniciada = false;
        }

        public bool EstaIniciada()
        {
            return this.iniciada;
        }

        public void SetTiempoFrame(float frameTime)
        {
            this.frameTime = frameTime;
        }

        public void SetAnimacion(int fila, bool isLooping)
        {
            this.fila = fila;
            this.isLooping = isLooping;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects efectoSprite)
        {
            Draw(gameTime, spriteBatch, position, Color.White, 0, Vector2.Zero, 1, efectoSprite, 0);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects efectoSprite, float depth)
        {
            if (this.iniciada)
            {
                avanzar((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
            Rectangle frame = new Rectangle(this.frameIndex * this.anchoFrame, this.fila * this.altoFrame, this.anchoFrame, this.altoFrame);
            spriteBatch.Draw(this.textura, position, frame, color, rotation, origin, scale, efectoSprite, depth);
        }

        private void avanzar(float segundos)
        {
            int frameCount = this.textura.Width / this.anchoFrame;
            this.tiempo += segundos;
            while (this.iniciada && this.tiempo >= this.frameTime)
            {
                this.tiempo -= this.frameTime;
                if (this.frameIndex < frameCount - 1)
                {
                    this.frameIndex++;
                }
                else if (this.isLooping)
                {
                    this.frameIndex = 0;
                }
                else
                {
                    // The last frame has been shown for its time: a one-shot animation ends here.
                    this.iniciada = false;
                }
            }
        }
    }
}
