/* SpeedControl module interface (stand-in vendor content). */
#ifndef SPEEDCONTROL_H
#define SPEEDCONTROL_H

#define SDK_Modul_Interfaces
typedef float Float32;
typedef unsigned char UInt8;

Float32 SpeedControl_Step(void);

#endif
