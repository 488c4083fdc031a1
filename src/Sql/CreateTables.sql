CREATE TABLE StationInformation (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar(50), Materials nvarchar(50), Status int, JobIndex int, LocationX int, LocationY int);
CREATE TABLE PLCCallTask (TaskID nvarchar(50), TaskType int, TaskStatus nvarchar(50), CallTime nvarchar(50), Materials nvarchar(50));
CREATE TABLE HisPLCCallTask (TaskID nvarchar(50), TaskType int, TaskStatus nvarchar(50), CallTime nvarchar(50), Materials nvarchar(50));
CREATE TABLE AGVAboveFetalToolInformation (AGVID int, Meaterials nvarchar(50));
INSERT INTO StationInformation (ID, Name, Materials, Status, JobIndex) VALUES (1, 'S1', '1', 2, 1), (2, 'S2', '2', 2, 2), (3, 'S3', '0', 1, 3);
