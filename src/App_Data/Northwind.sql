CREATE TABLE Employees (
    EmployeeID INTEGER PRIMARY KEY,
    LastName TEXT, FirstName TEXT, Title TEXT, TitleOfCourtesy TEXT, Address TEXT,
    City TEXT, Region TEXT, PostalCode TEXT, PhotoPath TEXT, Country TEXT
);
INSERT INTO Employees VALUES
    (1, 'Marsh', 'Ada', 'Sales Manager', 'Ms.', '12 Elm Row', 'Leeds', '', 'LS1 4AB', 'ada.jpg', 'UK'),
    (2, 'Ortega', 'Luis', 'Sales Representative', 'Mr.', '88 Pine St.', 'Austin', 'TX', '73301', 'luis.jpg', 'USA'),
    (3, 'Kowal', 'Irena', 'Inside Sales Coordinator', 'Dr.', '5 Lake Rd.', 'Denver', 'CO', '80202', 'irena.jpg', 'USA');
