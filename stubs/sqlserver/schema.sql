-- Data store of the SQL Server stand-in (sqlite). Images are loaded from images/ by file name.
CREATE TABLE MeasureData (Id INTEGER PRIMARY KEY, SystemCode TEXT, TerminalID TEXT, FileName TEXT,
  UtcOffset INTEGER, Data TEXT, ProcessDateTime TEXT, ReceivedAt TEXT);
CREATE TABLE Company (SystemCode TEXT, CompanyCode TEXT, CompanyName TEXT);
CREATE TABLE WorkCenter (CompanyCode TEXT, WorkCenterCode TEXT, WorkCenterName TEXT);
CREATE TABLE Line (WorkCenterCode TEXT, LineCode TEXT, LineName TEXT);
CREATE TABLE Terminal (SystemCode TEXT, TerminalID TEXT, TerminalName TEXT, WorkCenterCode TEXT, LineCode TEXT,
  MaterialCode TEXT);
CREATE TABLE Material (MaterialCode TEXT, MaterialName TEXT);
CREATE TABLE Barcode (Barcode TEXT, MaterialCode TEXT);
CREATE TABLE OpElement (MaterialCode TEXT, Seq INTEGER, OpRouteCode TEXT, OpElementCode TEXT, SplitQty INTEGER);
CREATE TABLE OpDocument (OpRouteCode TEXT, OpElementCode TEXT, Seq INTEGER, DocumentDesc TEXT, ImageFile TEXT,
  AzureFileName TEXT, AzureContainer TEXT, AzureDirectory TEXT);
CREATE TABLE ProgramFile (SystemCode TEXT, Platform TEXT, ProgramName TEXT, FileName TEXT, Version TEXT);

INSERT INTO Company VALUES ('KD', 'C100', 'Sample Motor Co.');
INSERT INTO WorkCenter VALUES ('C100', 'WC10', 'Rotor Assembly');
INSERT INTO Line VALUES ('WC10', 'L01', 'Rotor Line 1'), ('WC10', 'L02', 'Rotor Line 2');
INSERT INTO Terminal VALUES ('KD', 'T0101', 'Line 1 Station 1', 'WC10', 'L01', 'M-100'),
  ('KD', 'T0102', 'Line 1 Station 2', 'WC10', 'L01', NULL),
  ('KD', 'T0201', 'Line 2 Station 1', 'WC10', 'L02', 'M-200');
INSERT INTO Material VALUES ('M-100', 'Rotor 100 Standard'), ('M-200', 'Rotor 200 Heavy');
INSERT INTO Barcode VALUES ('SN100-0001', 'M-100'), ('SN100-0002', 'M-100'), ('SN200-0001', 'M-200');
INSERT INTO OpElement VALUES ('M-100', 1, 'R10', 'E11', 1), ('M-100', 2, 'R10', 'E12', 2), ('M-100', 3, 'R10', 'E13', 4),
  ('M-200', 1, 'R20', 'E21', 2);
INSERT INTO OpDocument VALUES
  ('R10', 'E11', 1, 'E11 Press bearing', 'doc01.png', 'doc01.png', 'OpSpec', 'R10/E11'),
  ('R10', 'E11', 2, 'E11 Check bearing', 'doc02.png', 'doc02.png', 'OpSpec', 'R10/E11'),
  ('R10', 'E12', 1, 'E12 Insert shaft', 'doc03.png', 'doc03.png', 'OpSpec', 'R10/E12'),
  ('R10', 'E12', 2, 'E12 Align shaft', 'doc04.png', 'doc04.png', 'OpSpec', 'R10/E12'),
  ('R10', 'E12', 3, 'E12 Torque nut', 'doc05.png', 'doc05.png', 'OpSpec', 'R10/E12'),
  ('R10', 'E13', 1, 'E13 Balance 1', 'doc06.png', 'doc06.png', 'OpSpec', 'R10/E13'),
  ('R10', 'E13', 2, 'E13 Balance 2', 'doc07.png', 'doc07.png', 'OpSpec', 'R10/E13'),
  ('R10', 'E13', 3, 'E13 Balance 3', 'doc08.png', 'doc08.png', 'OpSpec', 'R10/E13'),
  ('R10', 'E13', 4, 'E13 Balance 4', 'doc09.png', 'doc09.png', 'OpSpec', 'R10/E13'),
  ('R10', 'E13', 5, 'E13 Final check', 'doc10.png', 'doc10.png', 'OpSpec', 'R10/E13'),
  ('R20', 'E21', 1, 'E21 Heavy rotor', 'doc11.png', 'doc11.png', 'OpSpec', 'R20/E21'),
  ('R20', 'E21', 2, 'E21 Missing image', NULL, 'missing.png', 'OpSpec', 'R20/E21');
INSERT INTO ProgramFile VALUES ('KD', 'Any', 'SmartApp', 'ELROTOR.KD.OpSpecDisplayApp.exe', '1.1.0'),
  ('KD', 'Any', 'SmartApp', 'Meltatra.SerialPortManager.dll', '1.0.0');
