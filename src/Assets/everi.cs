/*
 * Wires Everyplay video recording into the scene: Start initializes it and subscribes six handlers
 * that pop up Android messages, and OnDestroy removes the same six. Once ReadyForRecording reports
 * support, OnGUI draws four buttons that open Everyplay, start and stop recording, and open
 * sharing.
 */
using UnityEngine;using System.Collections;
public class everi : MonoBehaviour {
public bool supported=false;
 void Start () {
 Everyplay.Initialize();
 Everyplay.ReadyForRecording+=Ready;
 Everyplay.RecordingStarted+=Started;
 Everyplay.RecordingStopped+=Stopped;
 Everyplay.UploadDidStart+=upload;
 Everyplay.UploadDidProgress+=progressvideo;
 Everyplay.UploadDidComplete+=videocomplete;
 }
 void OnDestroy(){
 Everyplay.ReadyForRecording-=Ready;
 Everyplay.RecordingStarted-=Started;
 Everyplay.RecordingStopped-=Stopped;
 Everyplay.UploadDidStart-=upload;
 Everyplay.UploadDidProgress-=progressvideo;
 Everyplay.UploadDidComplete-=videocomplete;
 }
 void videocomplete(int videoid){
 AndroidMessage.Create("EveryPlay","Передача видео завершена - "+videoid);
 }
 void progressvideo(int videoId,float progress){
 int pr=(int)progress;
  // Shows a message only when the second digit is 5: 25 gives "25"[1] = '5' and shows, while 30
  // and 100 do not, and values up to 10 are skipped.
  if (pr>10){
  if (pr.ToString()[1].ToString()=="5"){
  AndroidMessage.Create("Загрузка видео","Прогресс: "+pr);
  }
  }
 }
 void upload(int videoid){
 AndroidMessage.Create("EveryPlay","Передача видео - "+videoid);
 }
 void Started(){
 AndroidMessage.Create("EveryPlay","Начата Запись");
 }
 void Stopped(){
 AndroidMessage.Create("EveryPlay","Остановлена Запись");
 }
void Ready(bool isSupported){
if (isSupported){
supported=true;
}
}
void OnGUI(){
if (supported){
  if(GUI.Button(new Rect(50,0,100,30),"Войти")){
  Everyplay.Show();
  }
  if(GUI.Button(new Rect(150,0,100,30),"Записать")){
  Everyplay.StartRecording();
  }
  if(GUI.Button(new Rect(250,0,100,30),"Остановить")){
  Everyplay.StopRecording();
  }
  if(GUI.Button(new Rect(350,0,100,30),"Залить")){
  Everyplay.ShowSharingModal();
  }
  }
}
 void Update () {
 }
}
