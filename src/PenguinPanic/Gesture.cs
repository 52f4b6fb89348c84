/*
 * Turns the touch list sampled each frame into one gesture: a tap, a hold, a drag in progress or a
 * finished drag. UpdateGesture is called every frame with the frame time and the current touches.
 * While a finger is down it tracks the position in screen pixels, records the first point as the
 * start and works out a per-frame delta. It promotes the gesture to Drag once the finger is more
 * than 20 units from the start, or to Hold after 0.5 seconds without dragging. An empty list
 * counts as a release and finishes the gesture. Expired and Handled are only stored here for
 * callers to set and read.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace PenguinPanic
{
     public class Gesture
    {
        public const int Incomplete = 0;
        public const int Tap =1;
        public const int Hold = 2;
        public const int Drag = 3;
        public const int DragComplete = 4;
        
        private const float HOLDTIME =0.5f;
        
        bool expired =false;
        public bool Expired
        {   
            get{ return expired;}
            set{ expired = value;}
        }

        bool handled =false;
        public bool Handled
        {   
            get{ return handled;}
            set{ handled = value;}
        }
        
        /// <summary>
        /// An X of -1 marks that no point has been seen yet; only X is tested against it.
        /// </summary>
        Vector2 startPos = new Vector2(-1.0f,-1.0f); //sample code had weird start point
        Vector2 curPos = new Vector2();
        Vector2 prevPos = new Vector2();
        Vector2 deltaPos = new Vector2();
          
        int type = Incomplete;
        float holdTime =0.0f;
        
        public Vector2 Position
        {
            get{ return curPos;}
        }
        
        public Vector2 Delta
        {
            get{ return deltaPos;}
        }
        
        public Vector2 StartPosition
        {
            get{ return startPos;}
        }
        
        public int Type
        {
            get{ return type;}
        }
        
        public Gesture()
        {
        }
        
        public void UpdateGesture(float dt,List<  TouchData > data)
        {
            //screenspace for touchdata (0-0.5,0-0.5)
            
            if ( data.Count >0 )
            {
                // The previous point is copied only once a start exists, so the delta stays zero
                // on the first touched frame.
                if( startPos.X != -1.0f)
                {
                        prevPos.X = curPos.X;
                        prevPos.Y = curPos.Y;
                }

                // Touch coordinates are shifted by 0.5 and scaled to the screen, with Y flipped;
                // for example a touch at X 0 maps to Width/2, and Y -0.5 maps to Height.
                curPos.X =  ( float )( ( data[ 0 ].X + 0.5 ) * AppMain.Width );
                curPos.Y =  ( float )( AppMain.Height - ( data[ 0 ].Y + 0.5 ) * AppMain.Height );

                if( startPos.X == -1.0f )//if first point, set startpos
                {
                    startPos.X =  ( float )( ( data[ 0 ].X + 0.5 ) * AppMain.Width );
                    startPos.Y =  ( float )( AppMain.Height - ( data[ 0 ].Y + 0.5 ) * AppMain.Height );
                }
                else
                {
                    deltaPos.X = curPos.X - prevPos.X;
                    deltaPos.Y = curPos.Y - prevPos.Y;
                }
                
                // Once set, Drag is never cleared while the finger stays down; later frames can
                // only set it again.
                if (startPos.X != curPos.X || startPos.Y != curPos.Y)
                {
                    if (  RalveBex.Game.Common.distanceBetweenPoints( startPos, curPos) >20)
                        type =Drag;
                }

                holdTime += dt;
                // Hold time keeps adding up while touched, so a long press that never moves 20
                // units ends as Hold.
                if (holdTime >HOLDTIME && type != Drag)
                {
                    type = Hold;
                }
            }
            else//release
            {
                
                // A release leaves Hold unchanged, and a release with no earlier touch still turns
                // Incomplete into Tap.
                if (type == Incomplete)
                    type = Tap;
                else if (type == Drag) //dragging
                    type = DragComplete;
            }
        }
    }
}
