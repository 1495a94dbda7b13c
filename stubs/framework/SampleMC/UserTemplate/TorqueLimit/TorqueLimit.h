/* TorqueLimit module interface (stand-in vendor content). */
#ifndef TORQUELIMIT_H
#define TORQUELIMIT_H

#define SDK_Modul_Interfaces
typedef float Float32;
typedef unsigned char UInt8;

Float32 TorqueLimit_Step(Float32 request);

#endif
