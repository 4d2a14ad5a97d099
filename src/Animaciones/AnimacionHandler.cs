/*
 * Keeps named animations in a dictionary and hands drawing to the one most recently chosen as
 * current. Animations are registered with CargarAnimacion, then SetAnimacionActual resets the
 * previous animation and starts the chosen one. Draw needs that call first, because the current
 * animation starts as null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Animaciones
{
    class AnimacionHandler
    {
        Dictionary<string, Animacion> _animaciones;
        Animacion _animacionActual;

        public AnimacionHandler()
        {
            _animaciones = new Dictionary<string, Animacion>();
            _animacionActual = null;
        }

        public void CargarAnimacion(string nombre, Texture2D textura, float frameTime, bool isLooping, int altoFrame, int anchoFrame)
        {
            Animacion animacion = new Animacion(textura, nombre, frameTime, isLooping, altoFrame, anchoFrame);
            // Dictionary.Add throws ArgumentException if the name is already registered, so each
            // name can be loaded only once.
            _animaciones.Add(nombre, animacion);
        }

        public Animacion GetAnimacion(string nombre)
        {
            if (_animaciones.Count > 0)
                return _animaciones[nombre];
            return null;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 posicion, SpriteEffects efectoSprite)
        {
            _animacionActual.Draw(gameTime, spriteBatch, posicion, efectoSprite);

        }

        public void SetAnimacionActual(string nombre)
        {
            if (_animaciones[nombre] == null)
                throw new System.NotSupportedException("No existe esa animación");

            if (_animacionActual != null)
                _animacionActual.Reset();

            _animacionActual = _animaciones[nombre];
            _animacionActual.Play();
        }


    }
}
